namespace valtaZo.Sylar.Modules.PAMS.Server
{
	/// <summary>
	/// Rule types of the device rules written to the cache; the values are those of <see cref="valtaZo.PAMS.DataAccess.RuleType"/>.
	/// </summary>
	public enum DeviceRuleType
	{
		MaterialDestinationEvent = valtaZo.PAMS.DataAccess.RuleType.MaterialDestination,
		MaterialMismatch = valtaZo.PAMS.DataAccess.RuleType.MaterialMismatch,
	}
}
