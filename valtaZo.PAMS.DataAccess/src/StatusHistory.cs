using System;

namespace valtaZo.PAMS.DataAccess
{
	/// <summary>
	/// Represents a defect status entry for an item.
	/// </summary>
	public sealed class StatusHistory
	{
		/// <summary>
		/// The defect status value.
		/// </summary>
		public DefectReportStatus Status { get; set; }
		/// <summary>
		/// An error code that represents why the defect status changed.
		/// </summary>
		public int ErrorCode { get; set; }

		/// <summary>
		/// The utc date and time that the defect status was last updated.
		/// </summary>
		public DateTime UtcUpdatedDate { get; set; }
	}
}
