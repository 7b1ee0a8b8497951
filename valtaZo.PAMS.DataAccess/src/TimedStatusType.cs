namespace valtaZo.PAMS.DataAccess
{
	///<summary>
	/// TimedStatus Type Enumerations
	///</summary>
	public enum TimedStatusType
	{
		#region Constants and Fields

		None = 0,
		UtilisationState = 0x9,
		WorkingState = 0xa,
		PayloadState = WorkingState,
		RawUtilisationState = 0xb,
		CurrentOperator = 0x10000001,
		CurrentActivity = 0x10000002,
		CurrentDelaycode = 0x10000003,
		CurrentMaterial = 0x10000004,
		CurrentSourceGeofence = 0x10000005,
		CurrentDestinationGeofence = 0x10000006,
		CurrentAssociatedVehicle = 0x1000000b,
		/// <summary>
		/// Time elapsed on the host.
		/// </summary>
		HostUptime = 0x20000001,
		/// <summary>
		/// Time elapsed on the PAMSd
		/// </summary>
		PamsdUptime = 0x20000002,
		CurrentPeerDevice = 0x20000008,
		CurrentGeofence = 0x20000009,
		ProductionStatusId = 0x2000000a

		#endregion
	}
}
