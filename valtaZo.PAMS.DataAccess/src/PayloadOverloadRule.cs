/*
 * Machine-abuse rule for payloads above high (Value1) and urgent (Value2) percentages of the target.
 */
namespace valtaZo.PAMS.DataAccess
{
	public sealed class PayloadOverloadRule : MachineAbuseRuleBase
	{
		public PayloadOverloadRule() : base(RuleType.PayloadOverload) { }
		internal PayloadOverloadRule(Rule rule) : base(rule) { }

		public double? HighThresholdPercentage { get => Rule.Value1; set => Rule.Value1 = value; }
		public double? UrgentThresholdPercentage { get => Rule.Value2; set => Rule.Value2 = value; }
	}
}
