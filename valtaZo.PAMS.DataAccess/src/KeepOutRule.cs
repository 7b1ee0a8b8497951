/*
 * Keep-out rule on a geofence, with the warning distance in Value1 and the alarm distance in
 * Value2 of the wrapped record.
 */
namespace valtaZo.PAMS.DataAccess
{
	public sealed class KeepOutRule : DeviceRuleBase
	{
		public KeepOutRule() : base(RuleType.KeepOut) { }
		internal KeepOutRule(Rule rule) : base(rule) { }

		public int? GeofenceId { get => Rule.GeofenceId; set => Rule.GeofenceId = value; }
		public double? WarningDistance { get => Rule.Value1; set => Rule.Value1 = value; }
		public double? AlarmDistance { get => Rule.Value2; set => Rule.Value2 = value; }
	}
}
