/*
 * Machine-abuse rule for service brake use above a speed kept in Value1.
 */
namespace valtaZo.PAMS.DataAccess
{
	public sealed class ServiceBrakeRule : MachineAbuseRuleBase
	{
		public ServiceBrakeRule() : base(RuleType.ServiceBrake) { }
		internal ServiceBrakeRule(Rule rule) : base(rule) { }

		public double? TriggerSpeed { get => Rule.Value1; set => Rule.Value1 = value; }
	}
}
