/*
 * Presents a Rule record as a material-destination rule with material, geofence and device fields.
 * Its material choices use the same MaterialMismatch_ bits in RuleFlags as the mismatch rule, but
 * it has no invert bits and no warning type.
 */
namespace valtaZo.PAMS.DataAccess
{
	public sealed class MaterialDestinationRule : DeviceRuleBase
	{
		public MaterialDestinationRule() : base(RuleType.MaterialDestination)
		{
		}

		internal MaterialDestinationRule(Rule rule) : base(rule)
		{
		}

		public int? MaterialId { get => Rule.MaterialId; set => Rule.MaterialId = value; }
		public bool AnyProductMaterial
		{
			get => (Rule.RuleFlags & RuleFlags.MaterialMismatch_AnyProductMaterial) != RuleFlags.None;
			set
			{
				if (value)
					Rule.RuleFlags |= RuleFlags.MaterialMismatch_AnyProductMaterial;
				else
					Rule.RuleFlags &= ~RuleFlags.MaterialMismatch_AnyProductMaterial;
			}
		}

		public bool AnyWasteMaterial
		{
			get => (Rule.RuleFlags & RuleFlags.MaterialMismatch_AnyWasteMaterial) != RuleFlags.None;
			set
			{
				if (value)
					Rule.RuleFlags |= RuleFlags.MaterialMismatch_AnyWasteMaterial;
				else
					Rule.RuleFlags &= ~RuleFlags.MaterialMismatch_AnyWasteMaterial;
			}
		}

		public int? GeofenceId { get => Rule.GeofenceId; set => Rule.GeofenceId = value; }
	}
}
