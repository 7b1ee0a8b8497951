/*
 * Base of the machine-abuse rules: an optional geofence and active period, the minimum alert time
 * (kept in Value3 as seconds), the severity (IValue1) and whether the operator may dismiss the alert
 * (RuleFlags bit 0).
 */
using System;

namespace valtaZo.PAMS.DataAccess
{
	public abstract class MachineAbuseRuleBase : DeviceRuleBase
	{
		internal MachineAbuseRuleBase(RuleType ruleType) : base(ruleType) { }
		internal MachineAbuseRuleBase(Rule rule) : base(rule) { }

		public int? GeofenceId { get => Rule.GeofenceId; set => Rule.GeofenceId = value; }
		public TimeSpan? ActivePeriod { get => Rule.ActivePeriod; set => Rule.ActivePeriod = value; }

		public TimeSpan? MinumumAlertTime
		{
			get => Rule.Value3.HasValue ? TimeSpan.FromSeconds(Rule.Value3.Value) : (TimeSpan?)null;
			set => Rule.Value3 = value?.TotalSeconds;
		}

		public int? Severity { get => Rule.IValue1; set => Rule.IValue1 = value; }

		public bool OperatorDismissableOption
		{
			get => (Rule.RuleFlags & RuleFlags.MachineAbule_OperatorDismissableOption) != RuleFlags.None;
			set => SetFlag(RuleFlags.MachineAbule_OperatorDismissableOption, value);
		}

		internal void SetFlag(RuleFlags flag, bool value)
		{
			if (value)
				Rule.RuleFlags |= flag;
			else
				Rule.RuleFlags &= ~flag;
		}
	}
}
