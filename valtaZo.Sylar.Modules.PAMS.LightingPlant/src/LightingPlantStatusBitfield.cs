namespace valtaZo.Sylar.Modules.PAMS.LightingPlant
{
	/// <summary>
	/// Lighting Plant status bitfield errors
	/// </summary>
	public enum LightingPlantStatusBitfield
	{
		StartFailure = 1,

		StopFailure = 2,

		CommsLost = 4,

		BoomDownAtStart = 8,

		RemoteStopOnLocalStart = 16
	}
}
