/*
 * Service meter reading pushed in the hub's ServiceMeterReading arrays, with its value held as a
 * TimeSpan.
 */
using System;

namespace valtaZo.PAMS.DataAccess.SignalR
{
	internal struct JsonServiceMeter
	{
		#region Fields

		public int DeviceId;
		public int MeterId;
		public DateTime DateTime;
		public TimeSpan Value;

		#endregion
	}
}
