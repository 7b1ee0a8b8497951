/*
 * Holds one dozer push cycle for a device: four optional phase times and positions, durations,
 * fuel, distances, average angles and volume. Every time setter rejects a value whose Kind is not
 * Utc. A value from DateTime.Now (Local) or one parsed without a zone (Unspecified) throws
 * ArgumentException, while DateTime.UtcNow passes. UtcCreated and UtcLastModified can only be set
 * inside this assembly.
 */
using System;

namespace valtaZo.PAMS.DataAccess
{
	public sealed class DozerPushCycle : DataEntityBase
	{
		/// <summary>
		/// Field initialisers bypass the setter check, so these start at UtcMinValue without a Kind
		/// test.
		/// </summary>
		private DateTime _utcCreated = UtcMinValue;
		private DateTime _utcLastModified = UtcMinValue;
		private DateTime? _utcStartDate;
		private DateTime? _utcPushStartDate;
		private DateTime? _utcPushEndDate;
		private DateTime? _utcEndDate;

		public int DeviceId { get; set; }
		public int? MaterialId { get; set; }
		public TimeSpan? WorkDuration { get; set; }
		public TimeSpan? IdleDuration { get; set; }
		public float? FuelUsed { get; set; }
		public float? GpsDistanceTravelled { get; set; }
		public float? TrackDistanceTravelled { get; set; }
		public float? AverageRollAngle { get; set; }
		public float? AveragePitchAngle { get; set; }
		public float? VolumePushed { get; set; }
		public DateTime? UtcStartDate
		{
			get => _utcStartDate;
			// Null is accepted and clears the time; only a present value is checked. The four
			// phase times are each checked on their own, never against each other.
			set
			{
				if (value.HasValue && value.Value.Kind != DateTimeKind.Utc)
				{
					throw new ArgumentException("DateTime kind must be Utc", nameof(value));
				}

				_utcStartDate = value;
			}
		}

		public DateTime? UtcPushStartDate
		{
			get => _utcPushStartDate;
			set
			{
				if (value.HasValue && value.Value.Kind != DateTimeKind.Utc)
				{
					throw new ArgumentException("DateTime kind must be Utc", nameof(value));
				}

				_utcPushStartDate = value;
			}
		}

		public DateTime? UtcPushEndDate
		{
			get => _utcPushEndDate;
			set
			{
				if (value.HasValue && value.Value.Kind != DateTimeKind.Utc)
				{
					throw new ArgumentException("DateTime kind must be Utc", nameof(value));
				}

				_utcPushEndDate = value;
			}
		}

		public DateTime? UtcEndDate
		{
			get => _utcEndDate;
			set
			{
				if (value.HasValue && value.Value.Kind != DateTimeKind.Utc)
				{
					throw new ArgumentException("DateTime kind must be Utc", nameof(value));
				}

				_utcEndDate = value;
			}
		}

		public GnssPosition StartPosition { get; set; }
		public GnssPosition PushStartPosition { get; set; }
		public GnssPosition PushEndPosition { get; set; }
		public GnssPosition EndPosition { get; set; }
		public DozerPushCycleFlags Flags { get; set; }
		public bool Enabled { get; set; }

		public DateTime UtcCreated
		{
			get => _utcCreated;
			// This time is not nullable, so every value set here goes through the Kind check.
			internal set
			{
				if (value.Kind != DateTimeKind.Utc)
				{
					throw new ArgumentException("DateTime kind must be Utc", nameof(value));
				}

				_utcCreated = value;
			}
		}

		public DateTime UtcLastModified
		{
			get => _utcLastModified;
			internal set
			{
				if (value.Kind != DateTimeKind.Utc)
				{
					throw new ArgumentException("DateTime kind must be Utc", nameof(value));
				}

				_utcLastModified = value;
			}
		}
	}
}
