/*
 * Rule that links devices to an activity, stored in the wrapped record's ActivityId.
 */
namespace valtaZo.PAMS.DataAccess
{
	public sealed class ActivityMapRule : DeviceRuleBase
	{
		public ActivityMapRule() : base(RuleType.ActivityMap) { }
		internal ActivityMapRule(Rule rule) : base(rule) { }

		public int? ActivityId { get => Rule.ActivityId; set => Rule.ActivityId = value; }
	}
}
