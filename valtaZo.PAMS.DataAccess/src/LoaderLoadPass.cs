using System;

namespace valtaZo.PAMS.DataAccess
{
	/// <summary>
	/// One bucket pass of a loader load cycle.
	/// </summary>
	public sealed class LoaderLoadPass : DataEntityBase
	{
		public long LoaderLoadCycleId { get; set; }

		public float? Tonnage { get; set; }

		public DateTime? UtcStartTime { get; set; }

		public DateTime? UtcEndTime { get; set; }

		public DateTime? UtcLastModified { get; set; }
	}
}
