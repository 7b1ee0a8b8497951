namespace valtaZo.PAMS.DataAccess
{
	///<summary>
	/// ServiceMeterReadingType Type Enumerations
	///</summary>
	public enum ServiceMeterReadingType : byte
	{
		Unknown = 0,
		ManuallySetByOperator = 1,
		ManuallySetByAdmin = 2,
		NativeValue = 3,
		DerivedValue = 4
	}
}
