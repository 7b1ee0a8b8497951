/*
 * Exclusion rule against a second device, kept in ThreatId, within an optional geofence, with only
 * a warning distance in Value1.
 */
namespace valtaZo.PAMS.DataAccess
{
	public sealed class ExclusionRule : DeviceRuleBase
	{
		public ExclusionRule() : base(RuleType.Exclusion) {}
		internal ExclusionRule(Rule rule) : base(rule) { }

		public int? DeviceId2 { get => Rule.ThreatId; set => Rule.ThreatId = value; }
		public int? GeofenceId { get => Rule.GeofenceId; set => Rule.GeofenceId = value; }
		public double? WarningDistance { get => Rule.Value1; set => Rule.Value1 = value; }
	}
}
