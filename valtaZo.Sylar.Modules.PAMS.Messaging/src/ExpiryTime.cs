namespace valtaZo.Sylar.Modules.PAMS.Messaging
{
	/// <summary>When a sent operator message expires (see Commands.GetExpireDate).</summary>
	public enum ExpiryTime
	{
		In10Minutes,
		In1Hour,
		EndOfShift
	}
}
