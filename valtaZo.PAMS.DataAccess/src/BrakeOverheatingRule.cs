/*
 * Machine-abuse rule raised at a brake oil temperature (Value1) and cleared below another (Value2).
 */
namespace valtaZo.PAMS.DataAccess
{
	public sealed class BrakeOverheatingRule : MachineAbuseRuleBase
	{
		public BrakeOverheatingRule() : base(RuleType.BrakeOverheat) { }
		internal BrakeOverheatingRule(Rule rule) : base(rule) { }

		public double? TriggerBrakeOilTemperature { get => Rule.Value1; set => Rule.Value1 = value; }
		public double? UntriggerBrakeOilTemperature { get => Rule.Value2; set => Rule.Value2 = value; }
	}
}
