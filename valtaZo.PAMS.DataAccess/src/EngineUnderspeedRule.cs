/*
 * Machine-abuse rule raised below an engine speed kept in Value1.
 */
namespace valtaZo.PAMS.DataAccess
{
	public sealed class EngineUnderspeedRule : MachineAbuseRuleBase
	{
		public EngineUnderspeedRule() : base(RuleType.EngineUnderspeed) { }
		internal EngineUnderspeedRule(Rule rule) : base(rule) { }

		public double? TriggerEngineSpeed { get => Rule.Value1; set => Rule.Value1 = value; }
	}
}
