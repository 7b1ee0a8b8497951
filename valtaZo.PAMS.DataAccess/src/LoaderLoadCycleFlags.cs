/*
 * Bit flags marking a loader load cycle's payload and manual status.
 */
using System;

namespace valtaZo.PAMS.DataAccess
{
	[Flags]
	public enum LoaderLoadCycleFlags
	{
		#region Constants and Fields

		None = 0,

		IllegalPayload = 0x40,

		ZeroTonsAllowed = 0x800,

		ManualCycle = 0x40000000

		#endregion
	}
}
