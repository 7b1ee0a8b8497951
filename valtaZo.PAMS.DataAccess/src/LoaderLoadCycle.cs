/*
 * A loader's load cycle record: the truck and truck cycle it loaded, the tonnage against its
 * target, durations, fuel and material, with its bucket passes in LoaderLoadPasses.
 */
using System;
using System.Collections.Generic;

namespace valtaZo.PAMS.DataAccess
{
	/// <summary>
	/// A load cycle seen from the loader: the passes it tipped into one truck.
	/// </summary>
	public sealed class LoaderLoadCycle : ModifiableDataEntityBase
	{
		public int DeviceId { get; set; }

		public int? TruckId { get; set; }

		public int? TruckCycleId { get; set; }

		public double? Tonnage { get; set; }

		public double? TargetTons { get; set; }

		public double? FuelUsed { get; set; }

		public int? LoaderPasses { get; set; }

		public TimeSpan? LoadDuration { get; set; }

		public TimeSpan? HangDuration { get; set; }

		public TimeSpan? EngineRunningTime { get; set; }

		public TimeSpan? TrammingDuration { get; set; }

		public double? TrammingDistance { get; set; }

		public DateTime? UtcStartTime { get; set; }

		public DateTime? UtcEndTime { get; set; }

		public int? MaterialId { get; set; }

		public LoaderLoadCycleFlags Flags { get; set; }

		/// <summary>
		/// New records start enabled, and UtcCreated starts at UtcMinValue rather than
		/// default(DateTime).
		/// </summary>
		public bool Enabled { get; set; } = true;

		public DateTime UtcCreated { get; set; } = UtcMinValue;

		/// <summary>
		/// The pass list is created with the record and can be filled but not replaced.
		/// </summary>
		public List<LoaderLoadPass> LoaderLoadPasses { get; } = new List<LoaderLoadPass>();
	}
}
