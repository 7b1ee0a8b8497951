/*
 * Machine-abuse rule allowing only the gears in IValue2, when loaded and/or empty (RuleFlags bits).
 */
namespace valtaZo.PAMS.DataAccess
{
	public sealed class GearSelectionRule : MachineAbuseRuleBase
	{
		public GearSelectionRule() : base(RuleType.GearSelection) { }
		internal GearSelectionRule(Rule rule) : base(rule) { }

		/// <summary>
		/// Loaded and Empty are separate RuleFlags bits, so both can be set at once.
		/// </summary>
		public bool Loaded
		{
			get => (Rule.RuleFlags & RuleFlags.GearSelectionRule_Loaded) != RuleFlags.None;
			set => SetFlag(RuleFlags.GearSelectionRule_Loaded, value);
		}

		public bool Empty
		{
			get => (Rule.RuleFlags & RuleFlags.GearSelectionRule_Empty) != RuleFlags.None;
			set => SetFlag(RuleFlags.GearSelectionRule_Empty, value);
		}

		public TransmissionGears AllowedTransmissionGears
		{
			// A null IValue2 reads as (TransmissionGears)0.
			get => (TransmissionGears)(Rule.IValue2 ?? 0);
			// The setter always stores a value, so IValue2 is never null after it is set.
			set => Rule.IValue2 = (int)value;
		}
	}
}
