/*
 * Proximity rule against a fixed object whose id is held in ThreatId, with warning and alarm
 * distances in Value1 and Value2.
 */
namespace valtaZo.PAMS.DataAccess
{
	public sealed class FixedObjectProximitiRule : DeviceRuleBase
	{
		public FixedObjectProximitiRule() : base(RuleType.FixedObjectProximityRule)
		{
		}

		internal FixedObjectProximitiRule(Rule rule) : base(rule)
		{
		}

		public int? FixedObjectId { get => Rule.ThreatId; set => Rule.ThreatId = value; }
		public double? WarningDistance { get => Rule.Value1; set => Rule.Value1 = value; }
		public double? AlarmDistance { get => Rule.Value2; set => Rule.Value2 = value; }
	}
}
