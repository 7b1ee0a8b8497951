/*
 * Plain field struct for an event record; EndDate and AcknowledgedDate are nullable, but StartDate
 * is not.
 */
using System;

namespace valtaZo.PAMS.DataAccess.SignalR
{
	internal struct Event
	{
		#region Fields

		public long Id;
		public int DeviceId;
		public int EventCodeId;
		public byte Severity;
		public bool Active;
		public bool Acknowledged;
		public float Value;
		public DateTime StartDate;
		public DateTime? EndDate;
		public DateTime? AcknowledgedDate;
		#endregion
	}
}
