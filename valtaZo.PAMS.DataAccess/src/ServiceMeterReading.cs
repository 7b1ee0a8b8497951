/*
 * Stores one hour-meter reading for a device as an engine operating time. It starts enabled, with
 * timestamp and creation time at UtcMinValue until set.
 */
using System;

namespace valtaZo.PAMS.DataAccess
{
	public sealed class ServiceMeterReading : ModifiableDataEntityBase
	{
		public ServiceMeterReading()
		{
			UtcTimestamp = UtcCreated = UtcMinValue;
		}

		public bool Enabled { get; set; } = true;

		public int DeviceId { get; set; }

		public DateTime UtcTimestamp { get; set; }

		public ServiceMeterId MeterId { get; set; }

		public TimeSpan EngineOperatingTime { get; set; }

		public DateTime UtcCreated { get; set; }

		public ServiceMeterReadingType ReadingType { get; set; }
	}
}
