/*
 * Plain struct for a check record; Result is a raw uint, and CheckListId is optional.
 */
using System;

namespace valtaZo.PAMS.DataAccess.SignalR
{
	internal struct PrestartCheckResult
	{
		#region Fields

		public int Id;
		public byte Version;
		public int DeviceId;
		public int OperatorId;
		public DateTime CheckStart;
		public DateTime CheckEnd;
		public uint Result;
		public int? CheckListId;

		#endregion
	}
}
