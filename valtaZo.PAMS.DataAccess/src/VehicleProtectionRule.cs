/*
 * Proximity rule between the rule's device and a second device, inside an optional geofence.
 * DeviceId2 is kept in ThreatId, with warning and alarm distances in Value1 and Value2.
 */
namespace valtaZo.PAMS.DataAccess
{
	public sealed class VehicleProtectionRule : DeviceRuleBase
	{
		public VehicleProtectionRule() : base(RuleType.Proximity)
		{
		}

		internal VehicleProtectionRule(Rule rule) : base(rule)
		{
		}

		public int? DeviceId2 { get => Rule.ThreatId; set => Rule.ThreatId = value; }
		public int? GeofenceId { get => Rule.GeofenceId; set => Rule.GeofenceId = value; }
		public double? WarningDistance { get => Rule.Value1; set => Rule.Value1 = value; }
		public double? AlarmDistance { get => Rule.Value2; set => Rule.Value2 = value; }
	}
}
