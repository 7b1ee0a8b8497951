using System;

namespace valtaZo.PAMS.DataAccess
{
    /// <summary>
    /// Represents a GNSS position (latitude, longitude, and additional geo information).
    /// </summary>
    public sealed class GnssPosition : DataEntityBase
    {
        private DateTime _utcTimestamp = UtcMinValue;
        private DateTime _utcCreated = UtcMinValue;

        /// <summary>
        /// The ID of the device.
        /// </summary>
        public int DeviceId { get; set; }

        /// <summary>
        /// The timestamp of this position (in UTC time).
        /// </summary>
        public DateTime UtcTimestamp
        {
            get { return _utcTimestamp; }
            set
            {
                if (value.Kind != DateTimeKind.Utc)
                    throw new ArgumentException("DateTime kind must be Utc", nameof(value));
                _utcTimestamp = value;
            }
        }

        /// <summary>
        /// Represents the latitude component of the GPS position, in decimal degrees.
        /// If null, the Latitude was not available. If NaN, the latitude is erroneous.
        /// Valid latitude values are between -90.0 (south pole) and 90.0 (north pole).
        /// Positive/negative values indicate the North/South hemisphere, respectively.
        /// </summary>
        public double? Latitude { get; set; }

        /// <summary>
        /// Represents the longitude component of the GPS position, in decimal degrees.
        /// If null, the Longitude was not available. If NaN, the longitude is erroneous.
        /// Valid longitude values are between -180.0 (west) and 180.0 (east).
        /// Positive/negative values indicate the East/West hemisphere, respectively.
        /// </summary>
        public double? Longitude { get; set; }

        /// <summary>
        /// The altitude, in meters above sea level.
        /// If null, the Altitude was not available.
        /// </summary>
        public float? Altitude { get; set; }

        /// <summary>
        /// The speed over ground, in m/s. If null, the speed is not available. Minimum value is 0.
        /// </summary>
        public float? Speed { get; set; }

        /// <summary>
        /// The track of the device. If null, the track is not available. Value in degrees.
        /// </summary>
        public float? Track { get; set; }

        /// <summary>
        /// The heading of the device. If null, the heading is not available. Value in degrees.
        /// </summary>
        public float? Heading { get; set; }

        /// <summary>
        /// The vehicle pitch (angle transversal to its longitudinal axis plane). If null, pitch is not available. Value in degrees.
        /// </summary>
        public float? Pitch { get; set; }

        /// <summary>
        /// The vehicle roll (angle around its longitudinal axis plane). If null, roll is not available. Value in degrees.
        /// </summary>
        public float? Roll { get; set; }

        /// <summary>
        /// Represents the number of satellites visible at the position. If null, the number of visible  satellites was not available.
        /// </summary>
        public short? SatellitesVisible { get; set; }

        /// <summary>
        /// Represents the number of satellites used. (>=0), null=not available.
        /// </summary>
        public short? SatellitesUsed { get; set; }

        /// <summary>
        /// The type of the GNSS Fix (0: invalid, 1: estimated, 2: GNSS, 3: Differential GNSS).
        /// </summary>
        public int? FixType { get; set; }

        /// <summary>
        /// The timestamp when this position was received by the server (in UTC time).
        /// </summary>
        public DateTime UtcCreated
        {
            get { return _utcCreated; }
            set
            {
                if (value.Kind != DateTimeKind.Utc)
                    throw new ArgumentException("DateTime kind must be Utc", nameof(value));
                _utcCreated = value;
            }
        }

        /// <summary>
        /// The ID of the geofence that contained this position.
        /// This could be null if this position was not contained by a geofence, 
        /// or the position was not evaluated.
        /// </summary>
        public int? GeofenceId { get; set; }

        /// <summary>
        /// The horizontal error in meters. This is typically the 1-sigma standard deviation of the GNSS fix.
        /// </summary>
        public float? HorizontalError { get; set; }

        /// <summary>
        /// The vertical error in meters. This is typically the 1-sigma standard deviation of the GNSS fix.
        /// </summary>
        public float? VerticalError { get; set; }

        /// <summary>
        /// The position lock type. 0 = None, 1 = GNSS standalone, 2 = RTK Float, 3 = RTK Fixed, 4 = DGPS. 
        /// Null = not available.
        /// </summary>
        public byte? LockType { get; set; }
    }
}
