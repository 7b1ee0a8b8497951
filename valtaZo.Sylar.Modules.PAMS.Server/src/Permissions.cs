using System.Collections.Generic;
using System.Linq;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	/// <summary>
	/// The access codes that open the module's tools and navigators. Commands read them statically;
	/// VisibilityBinding binds them by path on an instance (WPF finds the static properties by reflection).
	/// </summary>
	public class Permissions
	{
		public static AccessLevel ViewAccessLevel => AccessLevel.View;

		public static List<AccessCode> DataAccessCodes { get; } = new List<AccessCode> { AccessCode.Diagnostic, AccessCode.HaulCycleAnomaly, AccessCode.ReconciliationAnomalies };

		public static List<AccessCode> MasterDataAccessCodes { get; } = new List<AccessCode>
		{
			AccessCode.Assets, AccessCode.ScheduledActivity, AccessCode.Operators, AccessCode.Materials, AccessCode.DelayCodes, AccessCode.Geofences,
			AccessCode.DecAccuracyProfiles, AccessCode.DecGeneralSettings
		};

		public static List<AccessCode> MaintenanceDashboardAccessCodes { get; } = new List<AccessCode>
		{
			AccessCode.Diagnostic, AccessCode.EquipmentUtilization, AccessCode.FuelConsumption, AccessCode.ThermalSummary, AccessCode.Utilization
		};

		public static List<AccessCode> ProductionDashboardAccessCodes { get; } = new List<AccessCode>
		{
			AccessCode.CycleTimeProductivity, AccessCode.BucketData, AccessCode.HaulCycle, AccessCode.DispatchMetrics
		};

		public static List<AccessCode> NavigatorOperatorAccessCodes { get; } = new List<AccessCode> { AccessCode.Operator_Op, AccessCode.Status };

		public static List<AccessCode> NavigatorEventsAccessCodes { get; } = new List<AccessCode> { AccessCode.Diagnostic, AccessCode.Status };

		public static List<AccessCode> NavigatorActivityAccessCodes { get; } = new List<AccessCode> { AccessCode.Activity };

		public static AccessCode NavigatorEventCodeAccessCode => AccessCode.Diagnostic;

		/// <summary>Bound by the defect report (013) and messaging (016) navigators.</summary>
		public static AccessCode NavigatorDefectReportsAccessCode => AccessCode.Data_DefectReports;

		public static AccessCode NavigatorMessagingAccessCode => AccessCode.Data_Messages;

		/// <summary>True when the user holds the code at the level or above, and it is not denied.</summary>
		public static bool HasAccessPermission(Dictionary<AccessCode, AccessLevel> permissions, AccessCode code, AccessLevel level)
		{
			return permissions != null && permissions.TryGetValue(code, out var granted) && granted != AccessLevel.Deny && granted >= level;
		}

		/// <summary>True when the user holds any of the codes at the level.</summary>
		public static bool HasAccessPermission(Dictionary<AccessCode, AccessLevel> permissions, List<AccessCode> codes, AccessLevel level)
		{
			return codes.Any(code => HasAccessPermission(permissions, code, level));
		}
	}
}
