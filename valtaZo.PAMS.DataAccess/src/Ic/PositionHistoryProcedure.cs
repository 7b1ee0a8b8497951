/*
 * Turns rows of the "PositionHistory" response into GnssPosition objects, reading columns at fixed
 * positions. The base class passes the response version, which defaults to 1 when the dataset has
 * no "@ReturnValue" property. Each higher version adds more fields on top of the first eight
 * columns.
 */
using System;
using System.Data;

namespace valtaZo.PAMS.DataAccess.Ic
{
	/// <summary>
	/// Represents a SQL stored procedure that retrieves a batch of gnss positions from the FleetManager database.
	/// </summary>
	internal sealed class PositionHistoryProcedure : ProcedureBase<GnssPosition>
	{
		/// <summary>
		/// Fixed positions, so the response must keep this column order. A version 1 response is
		/// read only through column 7.
		/// </summary>
		private const int id_ordinal = 0;
		private const int deviceid_ordinal = 1;
		private const int datetime_ordinal = 2;
		private const int latitude_ordinal = 3;
		private const int longitude_ordinal = 4;
		private const int altitude_ordinal = 5;
		private const int speed_ordinal = 6;
		private const int track_ordinal = 7;
		private const int heading_ordinal = 8;
		private const int fixtype_ordinal = 9;
		private const int created_ordinal = 10;
		private const int geofenceid_ordinal = 11;
		private const int herr_ordinal = 12;
		private const int verr_ordinal = 13;
		private const int locktype_ordinal = 14;
		private const int satsused_ordinal = 15;
		private const int satsvisible_ordinal = 16;

		/// <summary>
		/// PositionBatchSize becomes the per-roundtrip size for paging in GetEntities.
		/// </summary>
		public PositionHistoryProcedure(SessionToken token) : base(token, "PositionHistory", token.PositionBatchSize)
		{
		}

		/// <summary>Creates a DTO from the current row of the specified reader.</summary>
		/// <remarks>The caller is expected to call DataTableReader.Read().</remarks>
		protected override GnssPosition CreateDTO(DataTableReader reader, int version)
		{
			// Version 1 query
			GnssPosition dto = new GnssPosition();

			// These eight columns are read for every version. The timestamp is required, while the
			// coordinates and motion values may be null.
			dto.Id = reader.GetInt64(id_ordinal);
			dto.DeviceId = reader.GetInt32(deviceid_ordinal);
			dto.UtcTimestamp = reader.GetUtcDateTime(datetime_ordinal);
			dto.Latitude = reader.GetNullableDouble(latitude_ordinal);
			dto.Longitude = reader.GetNullableDouble(longitude_ordinal);
			dto.Altitude = reader.GetNullableFloat(altitude_ordinal);
			dto.Speed = reader.GetNullableFloat(speed_ordinal);
			dto.Track = reader.GetNullableFloat(track_ordinal);

			// Version 3 adds heading and fix type. The fix type byte is widened to int?, so null
			// stays null.
			if (version >= 3)
			{
				dto.Heading = reader.GetNullableFloat(heading_ordinal);
				dto.FixType = (int?)reader.GetNullableByte(fixtype_ordinal);
			}

			// From version 4 the created time is read as a required value.
			if (version >= 4)
				dto.UtcCreated = reader.GetUtcDateTime(created_ordinal);

			// Each version gate adds columns cumulatively. A version 5 response fills everything
			// through the error columns but leaves LockType and both satellite counts unset.
			if (version >= 5)
			{
				dto.GeofenceId = reader.GetNullableInt32(geofenceid_ordinal);
				dto.HorizontalError = reader.GetNullableFloat(herr_ordinal);
				dto.VerticalError = reader.GetNullableFloat(verr_ordinal);
			}

			if (version >= 6)
				dto.LockType = reader.GetNullableByte(locktype_ordinal);

			// Only version 7 or later reads the satellite counts, at columns 15 and 16.
			if (version >= 7)
			{
				dto.SatellitesUsed = reader.GetNullableInt16(satsused_ordinal);
				dto.SatellitesVisible = reader.GetNullableInt16(satsvisible_ordinal);
			}

			return dto;
		}
	}
}
