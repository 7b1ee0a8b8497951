/*
 * Enumerations used by the protocol-buffer serialiser for work state and timed status record
 * kinds.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers
{
    /// <summary>
    /// Working is 0 and Any is 2, unlike the server WorkState.
    /// </summary>
    public enum WorkState : int
	{
		Working,
		NonWorking,
		Any,
	}

    public enum TimedStatusType
    {
        None = 0,
        #region Global Enums
        UtilisationState = 9,
        PayloadState = 10,
        RawUtilisationState = 11,
        #endregion Global Enums
        #region AssociatedParameter
        /// <summary>
        /// Shift binds tighter than |, so CurrentOperator is 268435457; bit 28 marks associated
        /// parameters.
        /// </summary>
        CurrentOperator = 1 << 28 | 1,
        CurrentActivity = 1 << 28 | 2,
        CurrentDelaycode = 1 << 28 | 3,
        CurrentMaterial = 1 << 28 | 4,
        CurrentSourceGeofence = 1 << 28 | 5,
        CurrentDestinationGeofence = 1 << 28 | 6,
        CurrentAssociatedVehicle = 1 << 28 | 11,
        #endregion AssociatedParameter
        #region RuntimeParameter
        /// <summary>
        /// Bit 29 marks runtime and computed values.
        /// </summary>
        HostUptime = 1 << 29 | 1,
        PamsdUptime = 1 << 29 | 2,
        #endregion RuntimeParameter
        #region ComputedProperties
        CurrentPeerDevice = 1 << 29 | 8,
        /// <summary>
        /// Implicit values follow: CurrentGeofence is 536870921 and ProductionStatusId is
        /// 536870922, both carrying bit 29.
        /// </summary>
        CurrentGeofence,
        #endregion ComputedProperties
        #region Production
		ProductionStatusId,
		#endregion Production
    }
}
