/*
 * Logs an operator off a device inside (or, inverted, outside) an optional geofence after the active
 * or inactive period. Its type is kept in the AutoLogoff type bits of RuleFlags and the geofence
 * inversion in InvertFlags.
 */
using System;

namespace valtaZo.PAMS.DataAccess
{
	public sealed class AutoLogoffRule : DeviceRuleBase
	{
		public AutoLogoffRule() : base(RuleType.AutoLogoff) { }
		internal AutoLogoffRule(Rule rule) : base(rule) { }

		public int? GeofenceId { get => Rule.GeofenceId; set => Rule.GeofenceId = value; }
		public TimeSpan? ActivePeriod { get => Rule.ActivePeriod; set => Rule.ActivePeriod = value; }
		public TimeSpan? InactivePeriod { get => Rule.InactivePeriod; set => Rule.InactivePeriod = value; }

		public bool InvertGeofence
		{
			get => ((Rule.InvertFlags ?? RuleInvertFlags.None) & RuleInvertFlags.Geofence) != RuleInvertFlags.None;
			set => Rule.InvertFlags = value
				? (Rule.InvertFlags ?? RuleInvertFlags.None) | RuleInvertFlags.Geofence
				: (Rule.InvertFlags ?? RuleInvertFlags.None) & ~RuleInvertFlags.Geofence;
		}

		public AutoLogoffRuleType Type
		{
			get => (Rule.RuleFlags & RuleFlags.AutoLogoff_EndOfShift) != RuleFlags.None ? AutoLogoffRuleType.EndOfShift : AutoLogoffRuleType.Utilisation;
			set => Rule.RuleFlags = (Rule.RuleFlags & ~RuleFlags.Autologoff_AutoLogoffTypeMask)
				| (value == AutoLogoffRuleType.EndOfShift ? RuleFlags.AutoLogoff_EndOfShift : RuleFlags.AutoLogoff_Utilisation);
		}
	}
}
