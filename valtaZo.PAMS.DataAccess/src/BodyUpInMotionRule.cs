/*
 * Machine-abuse rule for driving with the body raised, above a speed kept in Value1.
 */
namespace valtaZo.PAMS.DataAccess
{
	public sealed class BodyUpInMotionRule : MachineAbuseRuleBase
	{
		public BodyUpInMotionRule() : base(RuleType.BodyUpInMotion) { }
		internal BodyUpInMotionRule(Rule rule) : base(rule) { }

		public double? TriggerSpeed { get => Rule.Value1; set => Rule.Value1 = value; }
	}
}
