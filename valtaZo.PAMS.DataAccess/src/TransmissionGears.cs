/*
 * Bit flags with one bit per gear: P and N are bits 0-1, R1-R10 are bits 2-11, and F1-F18 are bits
 * 12-29; for example, F1 | F2 gives 0x3000.
 */
using System;

namespace valtaZo.PAMS.DataAccess
{
	[Flags]
	public enum TransmissionGears
	{
		#region Fields

		P = 0x0001,

		N = 0x0002,

		R1 = 0x0004,

		R2 = 0x0008,

		R3 = 0x0010,

		R4 = 0x0020,

		R5 = 0x0040,

		R6 = 0x0080,

		R7 = 0x0100,

		R8 = 0x0200,

		R9 = 0x0400,

		R10 = 0x0800,

		F1 = 0x1000,

		F2 = 0x2000,

		F3 = 0x4000,

		F4 = 0x8000,

		F5 = 0x10000,

		F6 = 0x20000,

		F7 = 0x40000,

		F8 = 0x80000,

		F9 = 0x100000,

		F10 = 0x200000,

		F11 = 0x400000,

		F12 = 0x800000,

		F13 = 0x1000000,

		F14 = 0x2000000,

		F15 = 0x4000000,

		F16 = 0x8000000,

		F17 = 0x10000000,

		F18 = 0x20000000

		#endregion
	}
}
