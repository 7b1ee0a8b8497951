namespace valtaZo.Sylar.Modules.PAMS.LightingPlant
{
	/// <summary>
	/// Allowable Lighting Plant states.
	/// </summary>
	public enum EngineState
	{
		Unknown,

		Off,

		Stopping,

		On,

		Starting
	}
}
