/*
 * Rule that links devices to a delay code, stored in the wrapped record's DelayCodeId.
 */
namespace valtaZo.PAMS.DataAccess
{
	public sealed class DelayCodeMapRule : DeviceRuleBase
	{
		public DelayCodeMapRule() : base(RuleType.DelayCodeMap)
		{
		}

		internal DelayCodeMapRule(Rule rule) : base(rule)
		{
		}

		public int? DelayCodeId { get => Rule.DelayCodeId; set => Rule.DelayCodeId = value; }
	}
}
