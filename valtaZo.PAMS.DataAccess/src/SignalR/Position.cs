/*
 * Plain struct for one position fix: Track, Roll, Pitch, HError, VError and GeofenceId are
 * nullable, while Speed, Heading and Altitude always hold a value.
 */
using System;

namespace valtaZo.PAMS.DataAccess.SignalR
{
	internal struct Position
	{
		#region Fields

		public long Id;
		public int DeviceId;
		public int FixType;
		public DateTime DateTime;
		public float Speed;
		public float Heading;
		public float? Track;
		public float? Roll;
		public float? Pitch;
		public float? HError;
		public float? VError;
		public uint SatellitesVisible;
		public uint SatellitesUsed;
		public int? GeofenceId;
		public float Altitude;
		public double Latitude;
		public double Longitude;
		#endregion
	}
}
