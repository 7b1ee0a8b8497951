/*
 * Plain struct for a status interval; unlike the SignalR Event struct, EndDate here is not
 * nullable.
 */
using System;

namespace valtaZo.PAMS.DataAccess.SignalR
{
	internal struct TimedStatus
	{
		#region Fields

		public long Id;
		public int DeviceId;
		public int StatusTypeId;
		public int ItemId;
		public bool Active;
		public DateTime StartDate;
		public DateTime EndDate;

		#endregion
	}
}
