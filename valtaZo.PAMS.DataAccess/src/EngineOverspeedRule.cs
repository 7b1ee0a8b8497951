/*
 * Machine-abuse rule raised above an engine speed kept in Value1.
 */
namespace valtaZo.PAMS.DataAccess
{
	public sealed class EngineOverspeedRule : MachineAbuseRuleBase
	{
		public EngineOverspeedRule() : base(RuleType.EngineOverspeed) { }
		internal EngineOverspeedRule(Rule rule) : base(rule) { }

		public double? TriggerEngineSpeed { get => Rule.Value1; set => Rule.Value1 = value; }
	}
}
