/*
 * Numeric production state codes stored as uint: Unspecified is 0, Off and Stopped are 1 and 2,
 * and Unknown is 0xFFFFFFFF, uint.MaxValue.
 */
namespace valtaZo.PAMS.DataAccess
{
	///<summary>
	/// ProductionState Status Enumerations
	///</summary>
	public enum ProductionState : uint
	{
		#region Constants and Fields

		Off = 1,
		Stopped = 2,
		Unspecified = 0,
		/// <summary>
		/// Digging to Grading are multiples of 256 (1 x 256 up to 6 x 256), so their low byte is 0.
		/// </summary>
		Digging = 256,
		Swinging = 512,
		Pushing = 768,
		Traveling = 1024,
		Drilling = 1280,
		Grading = 1536,
		/// <summary>
		/// Hauling is 7 x 256 = 1792; the states after it count up from 1793, with further groups
		/// at 1841-1844 and 1900-1909.
		/// </summary>
		Hauling = 1792,
		Dumping = 1793,
		StoppedEmpty = 1794,
		TravellingEmptyForwards = 1795,
		StoppedLoaded = 1796,
		TravellingLoadedForwards = 1797,
		Loading = 1798,
		SpottingLoaded = 1799,
		SpottingEmpty = 1800,
		QueuingLoaded = 1801,
		QueuingEmpty = 1802,
		TravellingEmptyForwardsDeprecated = 1803,
		TravellingEmptyReverse = 1804,
		TravellingLoadedForwardsDeprecated = 1805,
		TravellingLoadedReverse = 1806,
		WaitingOnLoader = 1807,
		/// <summary>
		/// Members are not in numeric order: PreShutdown is 1811, while WaitingOnTruck, Respotting
		/// and TruckSpotted fill 1808-1810 further down.
		/// </summary>
		PreShutdown = 1811,
		WalkingForward = 1841,
		WalkingReverse = 1842,
		PushingForward = 1843,
		PushingReverse = 1844,
		WaitingOnTruck = 1808,
		Respotting = 1809,
		TruckSpotted = 1810,
		OnShift = 1900,
		Static = 1901,
		Moving = 1902,
		Queued = 1903,
		Ready = 1904,
		WaitingInQueue = 1905,
		TrolleyingOnRamp = 1906,
		WaitingHaul = 1907,
		Returning = 1908,
		WaitingReturn = 1909,
		Unknown = 0xFFFFFFFF

		#endregion
	}
}
