/*
 * Presents a Rule record as a material-mismatch rule. Every property reads or writes a field or
 * flag bit of that record, so the wrapper keeps no state of its own. The public constructor starts
 * a new MaterialMismatch rule, and the internal one wraps an existing record.
 */
namespace valtaZo.PAMS.DataAccess
{
	public sealed class MaterialMismatchRule : DeviceRuleBase
	{
		public MaterialMismatchRule() : base(RuleType.MaterialMismatch)
		{
		}

		internal MaterialMismatchRule(Rule rule) : base(rule)
		{
		}

		public int? MaterialId { get => Rule.MaterialId; set => Rule.MaterialId = value; }

		public bool InvertMaterial
		{
			get => (Rule.InvertFlags.GetValueOrDefault() & RuleInvertFlags.Material) != RuleInvertFlags.None;
			// InvertFlags may be unset, and a bitwise OR on an unset nullable stays unset. Setting
			// therefore starts from the default value so the bit is stored.
			set
			{
				if (value)
					Rule.InvertFlags = Rule.InvertFlags.GetValueOrDefault() | RuleInvertFlags.Material;
				else
					Rule.InvertFlags &= ~RuleInvertFlags.Material;
			}
		}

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

		public bool InvertGeofence
		{
			get => (Rule.InvertFlags.GetValueOrDefault() & RuleInvertFlags.Geofence) != RuleInvertFlags.None;
			set
			{
				if (value)
					Rule.InvertFlags = Rule.InvertFlags.GetValueOrDefault() | RuleInvertFlags.Geofence;
				else
					Rule.InvertFlags &= ~RuleInvertFlags.Geofence;
			}
		}

		public MaterialMismatchWarningType WarningType
		{
			// The warning type is the bits under MaterialMismatch_WarningTypeMask. Only the Dump
			// pattern reads as Dump; any other pattern, including none, reads as Movement.
			get
			{
				switch (Rule.RuleFlags & RuleFlags.MaterialMismatch_WarningTypeMask)
				{
					case RuleFlags.MaterialMismatch_DumpWarning:
						return MaterialMismatchWarningType.Dump;
					default:
						return MaterialMismatchWarningType.Movement;
				}
			}
			set
			{
				// Clears the whole mask first so the old type is gone. Movement then leaves the
				// bits cleared, which the getter reads back as Movement.
				Rule.RuleFlags &= ~RuleFlags.MaterialMismatch_WarningTypeMask;
				switch (value)
				{
					case MaterialMismatchWarningType.Dump:
						Rule.RuleFlags |= RuleFlags.MaterialMismatch_DumpWarning;
						break;
					default:
						break;
				}
			}
		}
	}
}
