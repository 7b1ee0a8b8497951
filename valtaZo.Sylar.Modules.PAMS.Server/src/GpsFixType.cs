namespace valtaZo.Sylar.Modules.PAMS.Server
{
	/// <summary>
	/// GPS fix quality of a position; None marks a position without a fix.
	/// </summary>
	public enum GpsFixType
	{
		None = 0,
	}
}
