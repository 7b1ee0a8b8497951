namespace valtaZo.Sylar.Modules.PAMS.Server
{
	/// <summary>
	/// Position fix types as the RTKLIB-based receivers report them.
	/// </summary>
	public enum RtklibFixType
	{
		NoFix = 0,
		Fix2d = 1,
		Fix3d = 2,
		Dgps = 3,
		Rtk = 4,
		RtkFloat = 5,
		Dr = 6,
	}
}
