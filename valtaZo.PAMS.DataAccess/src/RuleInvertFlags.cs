/*
 * Bit flags stored as long, one bit per rule condition, combined with |.
 */
using System;

#pragma warning disable 1591

namespace valtaZo.PAMS.DataAccess
{
	[Flags]
	public enum RuleInvertFlags : long
	{
		None = 0x00L,
		DeviceType1 = 0x01L,
		Device1 = 0x02L,
		DeviceType2 = 0x04L,
		Device2 = 0x08L,
		Geofence = 0x10L,
		Operator = 0x20L,
		Activity = 0x40L,
		DelayCode = 0x80L,
		Material = 0x100L,
		TimeSpan = 0x200L,

		/// <summary>
		/// Bit 62 leaves the sign bit 63 clear, so the value stays positive.
		/// </summary>
		CompleteRule = 0x4000000000000000L
	}
}
