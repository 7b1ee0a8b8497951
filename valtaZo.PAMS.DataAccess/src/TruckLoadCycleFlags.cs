/*
 * Bit flags recording how a truck load cycle was captured and what went wrong with it. Several
 * bits also carry a second name, so pairs such as NotMoved and LoadingMissed are the same value.
 */
using System;

namespace valtaZo.PAMS.DataAccess
{
	[Flags]
	public enum TruckLoadCycleFlags
	{
		#region Constants and Fields

		None = 0,

		AppRestarted = 0x01,

		CommsFailed = 0x02,

		LoadingMissed = 0x04,

		LoadFinalisationMissed = 0x08,

		DumpMissed = 0x10,

		StartMissed = 0x20,

		IllegalPayload = 0x40,

		PartialCycle = 0x80,

		AssumedLoader = 0x100,

		ManualPeerSelection = 0x200,

		InvalidCenterOfGravity = 0x400,

		Modified = 0x20000000,

		ManualCycle = 0x40000000,

		/// <summary>
		/// Declared after the high bits, but its value 0x800 sits just above
		/// InvalidCenterOfGravity.
		/// </summary>
		EmptyCycle = 0x800,

		/// <summary>
		/// Each alias shares its target's bit, so setting one sets the other, and ToString may
		/// print either name. Manual and ManualAdd are both ManualCycle.
		/// </summary>
		NotMoved = LoadingMissed,
		ReweighMissing = LoadFinalisationMissed,
		NotLoadedBySpotter = DumpMissed,
		NotMoving = StartMissed,
		InvalidPayload = IllegalPayload,
		TimedOut = PartialCycle,
		NoPairedLoader = AssumedLoader,
		ManualOverride = ManualPeerSelection,
		ModifiedInDataEditor = Modified,
		Manual = ManualCycle,
		ManualAdd = ManualCycle

		#endregion
	}
}
