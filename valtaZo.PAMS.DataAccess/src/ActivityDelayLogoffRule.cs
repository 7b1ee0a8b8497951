/*
 * Auto-logoff rule (AutoLogoff type with the ActivityDelay flag) that logs the operator off on an activity or delay code.
 */
namespace valtaZo.PAMS.DataAccess
{
	public sealed class ActivityDelayLogoffRule : DeviceRuleBase
	{
		public ActivityDelayLogoffRule() : base(RuleType.AutoLogoff) { Rule.RuleFlags = RuleFlags.AutoLogoff_ActivityDelay; }
		internal ActivityDelayLogoffRule(Rule rule) : base(rule) { }

		public int? ActivityId { get => Rule.ActivityId; set => Rule.ActivityId = value; }
		public int? DelayCodeId { get => Rule.DelayCodeId; set => Rule.DelayCodeId = value; }
	}
}
