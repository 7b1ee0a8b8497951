/*
 * Machine-abuse rule for shifting above an engine speed kept in Value1.
 */
namespace valtaZo.PAMS.DataAccess
{
	public sealed class TransmissionAbuseRule : MachineAbuseRuleBase
	{
		public TransmissionAbuseRule() : base(RuleType.TransmissionAbuse) { }
		internal TransmissionAbuseRule(Rule rule) : base(rule) { }

		public double? TriggerEngineSpeed { get => Rule.Value1; set => Rule.Value1 = value; }
	}
}
