/*
 * Machine-abuse rule whose trigger speed is stored in the wrapped record's Value1.
 */
namespace valtaZo.PAMS.DataAccess
{
	public sealed class CoastingInNeutralRule : MachineAbuseRuleBase
	{
		public CoastingInNeutralRule() : base(RuleType.CoastingInNeutral)
		{
		}
		internal CoastingInNeutralRule(Rule rule) : base(rule)
		{
		}

		public double? TriggerSpeed { get => Rule.Value1; set => Rule.Value1 = value; }
	}
}
