/*
 * Mirrors ProductionState codes as a uint enum, with each member copied through a ushort cast. The
 * cast keeps the value because every referenced code is below 65536; Unspecified stays 0.
 */
namespace valtaZo.PAMS.DataAccess
{
	public enum PayloadState : uint
	{
		#region Constants and Fields

		Unspecified = 0,
		Digging = (ushort)ProductionState.Digging,
		Swinging = (ushort)ProductionState.Swinging,
		Pushing = (ushort)ProductionState.Pushing,
		Traveling = (ushort)ProductionState.Traveling,
		Drilling = (ushort)ProductionState.Drilling,
		Grading = (ushort)ProductionState.Grading,
		Hauling = (ushort)ProductionState.Hauling,
		Dumping = (ushort)ProductionState.Dumping,
		StoppedEmpty = (ushort)ProductionState.StoppedEmpty,
		TravellingEmptyForwards = (ushort)ProductionState.TravellingEmptyForwards,
		StoppedLoaded = (ushort)ProductionState.StoppedLoaded,
		/// <summary>
		/// TravellingLoaded takes ProductionState.TravellingLoadedForwards (1797), while
		/// TravellingLoadedForwards below takes the Deprecated code (1805), so same-named members
		/// here and there differ in value.
		/// </summary>
		TravellingLoaded = (ushort)ProductionState.TravellingLoadedForwards,
		Loading = (ushort)ProductionState.Loading,
		SpottingLoaded = (ushort)ProductionState.SpottingLoaded,
		SpottingEmpty = (ushort)ProductionState.SpottingEmpty,
		QueuingLoaded = (ushort)ProductionState.QueuingLoaded,
		QueuingEmpty = (ushort)ProductionState.QueuingEmpty,
		TravellingEmptyForwards_deprecated = (ushort)ProductionState.TravellingEmptyForwardsDeprecated,
		TravellingEmptyReverse = (ushort)ProductionState.TravellingEmptyReverse,
		TravellingLoadedForwards = (ushort)ProductionState.TravellingLoadedForwardsDeprecated,
		TravellingLoadedReverse = (ushort)ProductionState.TravellingLoadedReverse,
		WaitingOnLoader = (ushort)ProductionState.WaitingOnLoader,
		/// <summary>
		/// Written as a literal: 0x710 is 1808, the same value as ProductionState.WaitingOnTruck.
		/// </summary>
		WaitingOnTruck = 0x710

		#endregion
	}
}
