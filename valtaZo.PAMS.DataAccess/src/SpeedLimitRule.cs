/*
 * Presents a Rule record as a speed-limit rule in an optional geofence, with its thresholds in the
 * record's value slots. A new rule starts with zero active and inactive periods, while a wrapped
 * record keeps its own.
 */
using System;

namespace valtaZo.PAMS.DataAccess
{
	public sealed class SpeedLimitRule : DeviceRuleBase
	{
		public SpeedLimitRule() : base(RuleType.SpeedLimit)
		{
			Rule.ActivePeriod = TimeSpan.FromSeconds(0);
			Rule.InactivePeriod = TimeSpan.FromSeconds(0);
		}

		internal SpeedLimitRule(Rule rule) : base(rule)
		{
		}

		public int? GeofenceId { get => Rule.GeofenceId; set => Rule.GeofenceId = value; }

		public double? SpeedLimit
		{
			get => Rule.Value1;
			// Setting the limit fills any unset severity trigger with the same value. For example,
			// setting 40 on a new rule makes both triggers 40, and a later 60 leaves them at 40.
			set
			{
				Rule.Value1 = value;
				HighSeverityTrigger = HighSeverityTrigger ?? value;
				UrgentSeverityTrigger = UrgentSeverityTrigger ?? value;
			}
		}

		public double? HighSeverityTrigger { get => Rule.Value2; set => Rule.Value2 = value; }
		public double? UrgentSeverityTrigger { get => Rule.Value4; set => Rule.Value4 = value; }
		public double? UnTrigger { get => Rule.Value3; set => Rule.Value3 = value; }

		/// <summary>
		/// Stored in the same RuleFlags bit that the material rules use for AnyWasteMaterial.
		/// </summary>
		public bool LoadedVehicleOnly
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

		public TimeSpan? ActivePeriod { get => Rule.ActivePeriod; set => Rule.ActivePeriod = value; }
		public TimeSpan? InactivePeriod { get => Rule.InactivePeriod; set => Rule.InactivePeriod = value; }
	}
}
