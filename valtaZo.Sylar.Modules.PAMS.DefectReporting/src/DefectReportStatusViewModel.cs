/*
 * View-model entry for one status choice, holding the status, its name and whether it is enabled,
 * plus a helper that folds the detailed stored statuses into the few shown in the view.
 */
using valtaZo.PAMS.DataAccess;
using DataAccess = valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.DefectReporting
{
	public class DefectReportStatusViewModel
	{
		public DataAccess.DefectReportStatus Status { get; set; }

		public string Name { get; set; }

		public bool IsEnabled { get; set; }

		internal static DataAccess.DefectReportStatus ConvertStatusForView(DefectReportStatus status)
		{
			// Reported, assigned, customer-notified and reopened reports all fold into
			// NotYetFixedOpen; the three closed states pass through unchanged.
			switch (status)
			{
				case DefectReportStatus.Reported:
				case DefectReportStatus.NotYetFixedOpen:
				case DefectReportStatus.NotYetFixedOpenCustomerNotified:
				case DefectReportStatus.NotYetFixedOpenAssigned:
				case DefectReportStatus.Reopened:
					return DefectReportStatus.NotYetFixedOpen;
				case DefectReportStatus.FixedClosed:
					return DefectReportStatus.FixedClosed;
				case DefectReportStatus.ClosedNotFixedSafe:
					return DefectReportStatus.ClosedNotFixedSafe;
				case DefectReportStatus.ClosedNotFixedNotSafe:
					return DefectReportStatus.ClosedNotFixedNotSafe;
				default:
					break;
			}

			// Any other status, including Undefined itself, maps to Undefined.
			return DataAccess.DefectReportStatus.Undefined;
		}
	}
}
