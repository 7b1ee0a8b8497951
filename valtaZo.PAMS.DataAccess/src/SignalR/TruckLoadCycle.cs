/*
 * Plain struct holding one truck haul cycle: identifiers, tonnage, time and distance totals, three
 * location snapshots, load passes and an optional centre of gravity.
 */
using System;
using System.Linq;

namespace valtaZo.PAMS.DataAccess.SignalR
{
	internal struct TruckLoadCycle
	{
		#region Fields

		public long Id;

		public bool IsPartialCycle;

		public int DeviceId;

		public int? LoaderId;

		public int? MaterialId;

		/// <summary>
		/// TagIds and Passes are arrays, so a default struct holds null for them, not an empty
		/// array.
		/// </summary>
		public TruckLoadCycleTag[] TagIds;

		public int? LoadGroup;

		public int? LoadGroup2;

		public float Tonnage;

		public float TargetTonnage;

		public uint LoaderPasses;

		public float FuelUsed;

		/// <summary>
		/// Seconds fields are float durations and Metres fields are float distances, each split by
		/// loaded and empty state.
		/// </summary>
		public float SecondsTravelledEmpty;

		public float SecondsStoppedEmpty;

		public float SecondsTravelledLoaded;

		public float SecondsStoppedLoaded;

		public float SecondsWithEngineIdling;

		public float SecondsWithEngineRunning;

		public float SecondsQueueing;

		public float SecondsSpottingForLoad;

		public float SecondsRespottingForLoad;

		public float SecondsSpottingForDump;

		public float SecondsLoaderWaitingForTruck;

		public float SecondsTruckWaitingForLoader;

		public float MetresTravelledEmpty;

		public float MetresTravelledLoaded;

		public float MetresRisingLoaded;

		public float MetresRisingEmpty;

		public float MetresFallingLoaded;

		public float MetresFallingEmpty;

		public float MetresRunFlatLoaded;
		
		public float MetresRunFlatEmpty;

		public float MetresRunRisingLoaded;

		public float MetresRunRisingEmpty;

		public float MetresRunFallingLoaded;

		public float MetresRunFallingEmpty;

		#region StartLocations

		public DateTime? StartDate;

		/// <summary>
		/// Position is the SignalR struct, a value type, so StartLocation, LoadLocation and
		/// DumpLocation are never null; only the paired nullable dates can mark a missing stage.
		/// </summary>
		public Position StartLocation;

		#endregion StartLocations

		#region LoadLocations

		public DateTime? LoadDate;

		public float SecondsLoadDuration;

		public Position LoadLocation;

		#endregion LoadLocations

		#region DumpLocations

		public DateTime? DumpDate;

		public Position DumpLocation;

		#endregion DumpLocations

		#region LoadPasses

		public TruckLoadPass[] Passes;

		#endregion LoadPasses

		#region CenterOfGravity

		/// <summary>
		/// sbyte? limits each coordinate to -128..127, and null means it is absent.
		/// </summary>
		public sbyte? CentreOfGravityX;

		public sbyte? CentreOfGravityY;

		#endregion CenterOfGravity

		/// <summary>
		/// Indicates the ID of the material handling location the driver initially planned to load from.
		/// </summary>
		public int? PlannedSourceId;

		/// <summary>
		/// Indicates the ID of the material handling location the driver initially planned to tip at.
		/// </summary>
		public int? PlannedDestinationId;
		#endregion
	}
}
