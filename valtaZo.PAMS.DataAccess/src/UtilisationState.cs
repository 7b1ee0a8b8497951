namespace valtaZo.PAMS.DataAccess
{
	///<summary>
	/// Utilisation State Status Enumerations
	///</summary>
	public enum UtilisationState : int
	{
		#region Constants and Fields

		Working = 1,
		Idle = 0x2,
		Off = 0x3

		#endregion
	}
}
