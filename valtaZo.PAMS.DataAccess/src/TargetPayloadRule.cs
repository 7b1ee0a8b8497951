/*
 * Rule giving a payload target for a material, with tons in Value1 and the Bcm target in Value2 of
 * the wrapped record.
 */
namespace valtaZo.PAMS.DataAccess
{
	public sealed class TargetPayloadRule : DeviceRuleBase
	{
		public TargetPayloadRule() : base(RuleType.TargetPayload)
		{
		}

		internal TargetPayloadRule(Rule rule) : base(rule)
		{
		}

		public int? MaterialId { get => Rule.MaterialId; set => Rule.MaterialId = value; }
		public double? TargetPayloadTons { get => Rule.Value1; set => Rule.Value1 = value; }
		public double? TargetPayloadBcm { get => Rule.Value2; set => Rule.Value2 = value; }
	}
}
