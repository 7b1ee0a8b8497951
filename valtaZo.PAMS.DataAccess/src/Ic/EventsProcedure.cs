/*
 * Turns each row of an event-history response into a PamsEvent, reading columns at fixed
 * positions. The shared base class posts the request to the "EventHistory" procedure. It then
 * calls CreateDTO once per row, passing the response version. The version decides which later
 * columns are read. A start or end position is attached only when both its time and its latitude
 * are present.
 */
using System;
using System.Data;

namespace valtaZo.PAMS.DataAccess.Ic
{
	/// <summary>
	/// Represents a SQL stored procedure that retrieves a batch of events from the PEGWeb database.
	/// </summary>
	internal sealed class EventsProcedure : ProcedureBase<PamsEvent>
	{
		/// <summary>
		/// Columns are read by fixed position, so the response must keep this order. Columns past 7
		/// are touched only when the version allows, e.g. the headings at 22 and 23 only from
		/// version 4.
		/// </summary>
		private const int id_ordinal = 0;
		private const int deviceid_ordinal = 1;
		private const int code_ordinal = 2;
		private const int severity_ordinal = 3;
		private const int active_ordinal = 4;
		private const int startdate_ordinal = 5;
		private const int enddate_ordinal = 6;
		private const int value_ordinal = 7;
		private const int start_latitude_ordinal = 8;
		private const int start_longitude_ordinal = 9;
		private const int start_altitude_ordinal = 10;
		private const int start_speed_ordinal = 11;
		private const int start_track_ordinal = 12;
		private const int start_geofenceid_ordinal = 13;
		private const int end_latitude_ordinal = 14;
		private const int end_longitude_ordinal = 15;
		private const int end_altitude_ordinal = 16;
		private const int end_speed_ordinal = 17;
		private const int end_track_ordinal = 18;
		private const int end_geofenceid_ordinal = 19;
		private const int vendorid_ordinal = 20;
		private const int modified_ordinal = 21;
		private const int startheading_ordinal = 22;
		private const int endheading_ordinal = 23;
		private const int acknowledged_ordinal = 24;
		private const int eventcodeid_ordinal = 25;

		/// <summary>
		/// EventBatchSize becomes the per-roundtrip size. GetEntities stops paging once a batch
		/// returns fewer rows than this.
		/// </summary>
		public EventsProcedure(SessionToken token) : base(token, "EventHistory", token.EventBatchSize)
		{
		}

		/// <summary>
		/// Creates a DTO from the current row of the specified reader.
		/// </summary>
		/// <remarks>The caller is expected to call DataTableReader.Read().</remarks>
		protected override PamsEvent CreateDTO(DataTableReader reader, int version)
		{
			// These fields are read for every version. Code is read as int and cast to uint, so
			// under default unchecked arithmetic -1 becomes 4294967295.
			PamsEvent dto = new PamsEvent
			{
				Id = reader.GetInt64(id_ordinal),
				IsActive = reader.GetBoolean(active_ordinal),
				Code = (uint)reader.GetInt32(code_ordinal),
				DeviceId = reader.GetInt32(deviceid_ordinal),
				UtcEndTime = reader.GetNullableUtcDateTime(enddate_ordinal),
				Severity = reader.GetByte(severity_ordinal),
				UtcStartTime = reader.GetNullableUtcDateTime(startdate_ordinal),
				Value = reader.GetNullableDouble(value_ordinal)
			};

			double? lat = reader.GetNullableDouble(start_latitude_ordinal);

			// Both checks are needed. Without a start time the DateTime cast below would have no
			// value. Without a latitude StartPosition stays null, even if longitude or speed are
			// present.
			if (dto.UtcStartTime != null && lat != null)
			{
				dto.StartPosition = new GnssPosition()
				{
					DeviceId = dto.DeviceId,
					UtcTimestamp = (DateTime)dto.UtcStartTime,
					Latitude = lat,
					Longitude = reader.GetNullableDouble(start_longitude_ordinal),
					Altitude = reader.GetNullableFloat(start_altitude_ordinal),
					Speed = reader.GetNullableFloat(start_speed_ordinal),
					Track = reader.GetNullableFloat(start_track_ordinal),
					Heading = version >= 4 ? reader.GetNullableFloat(startheading_ordinal) : null,
					GeofenceId = reader.GetNullableInt32(start_geofenceid_ordinal)
				};
			}
			
			double? end_lat = reader.GetNullableDouble(end_latitude_ordinal);
			// Same rule as the start position, using end time and end latitude.
			if (dto.UtcEndTime != null && end_lat != null)
			{
				dto.EndPosition = new GnssPosition()
				{
					DeviceId = dto.DeviceId,
					UtcTimestamp = (DateTime)dto.UtcEndTime,
					Latitude = end_lat,
					Longitude = reader.GetNullableDouble(end_longitude_ordinal),
					Altitude = reader.GetNullableFloat(end_altitude_ordinal),
					Speed = reader.GetNullableFloat(end_speed_ordinal),
					Track = reader.GetNullableFloat(end_track_ordinal),
					Heading = version >= 4 ? reader.GetNullableFloat(endheading_ordinal) : null,
					GeofenceId = reader.GetNullableInt32(end_geofenceid_ordinal)
				};
			}
			
			// Version 2 - Vendor
			dto.VendorId = 2;
			// A version 1 response carries no vendor column, so VendorId keeps the default 2. From
			// version 2 on, column 20 overwrites it.
			if (version >= 2)
				dto.VendorId = reader.GetByte(vendorid_ordinal);

			// Version 3 - Last Modified Date
			if (version >= 3)
				dto.UtcLastModified = reader.GetNullableUtcDateTime(modified_ordinal);

			// Version 5 - Event Acknowledged Date
			if (version >= 5)
				dto.UtcAcknowledged = reader.GetNullableUtcDateTime(acknowledged_ordinal);

			// Version 6 - Event Code Id
			if (version >= 6)
				dto.EventCodeId = reader.GetNullableInt32(eventcodeid_ordinal);

			return dto;
		}
	}
}
