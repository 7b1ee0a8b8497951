/*
 * Plain struct for a message, with each of its three lifecycle dates nullable.
 */
using System;

namespace valtaZo.PAMS.DataAccess.SignalR
{
	internal struct TextMessage
	{
		#region Fields

		public long MessageId;
		public int SourceId;
		public int DestinationId;
		public byte Status;
		public string Message;
		public DateTime? SentDate;
		public DateTime? DeliveredDate;
		public DateTime? ReadDate;

		#endregion
	}
}
