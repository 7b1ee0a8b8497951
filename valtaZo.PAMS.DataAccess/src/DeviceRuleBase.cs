/*
 * Common base for rules tied to a device or a device type, mapping both to fields of the wrapped
 * record.
 */
namespace valtaZo.PAMS.DataAccess
{
	public abstract class DeviceRuleBase : RuleBase
	{
		internal DeviceRuleBase(RuleType ruleType) : base(ruleType) {}
		internal DeviceRuleBase(Rule rule) : base(rule) { }

		public int? DeviceId1 { get => Rule.DeviceId1; set => Rule.DeviceId1 = value; }
		public int? DeviceTypeId1 { get => Rule.DeviceTypeId1; set => Rule.DeviceTypeId1 = value; }
	}
}
