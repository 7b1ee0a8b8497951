/*
 * Alerts when a device inside an optional geofence stays out of contact for the active period.
 */
namespace valtaZo.PAMS.DataAccess
{
	public sealed class CommsMonitoringRule : DeviceRuleBase
	{
		public CommsMonitoringRule() : base(RuleType.CommsMonitoring) { }
		internal CommsMonitoringRule(Rule rule) : base(rule) { }

		public int? GeofenceId { get => Rule.GeofenceId; set => Rule.GeofenceId = value; }
		public System.TimeSpan? ActivePeriod { get => Rule.ActivePeriod; set => Rule.ActivePeriod = value; }
	}
}
