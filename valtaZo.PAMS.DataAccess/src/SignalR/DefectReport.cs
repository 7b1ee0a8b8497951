/*
 * Defect report record that SignalRClient receives as an array from the hub's DefectReportUpdates
 * method.
 */
using System;

namespace valtaZo.PAMS.DataAccess.SignalR
{
	internal struct DefectReport
	{
		#region Fields

		public long ReportId;
		public int? DeviceId;
		public int? OperatorId;
		public int? DefectId;
		public int Status;
		public DateTime? RepairDate;

		#endregion
	}
}
