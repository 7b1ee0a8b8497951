/*
 * Turns one row of a stored-procedure result table into a DozerPushCycle DTO by reading each
 * column at a fixed ordinal. The cycle's own values come first, then up to four nested
 * GnssPosition objects for start, push start, push end and end. The constructor hands the base
 * class the token, the name "DozerPushCycleHistory" and the token's dozer push cycle batch size.
 * CreateDTO is the per-row mapping override, and the ordinals below must match the column order of
 * the returned table.
 */
using System;
using System.Data;

namespace valtaZo.PAMS.DataAccess.Ic
{
	internal sealed class DozerPushCycleProcedure
		: ProcedureBase<DozerPushCycle>
	{
		/// <summary>
		/// Columns 0–10 are the cycle's own values. Four nine-column position blocks follow at
		/// 11–19, 20–28, 29–37 and 38–46, each ordered date, position id, latitude, longitude,
		/// altitude, speed, track, heading, geofence id. Columns 47–50 hold the trailing flags and
		/// audit fields, so inserting a column shifts every later ordinal.
		/// </summary>
		private const int id_ordinal = 0;
		private const int deviceid_ordinal = 1;
		private const int materialid_ordinal = 2;
		private const int worktime_ordinal = 3;
		private const int idletime_ordinal = 4;
		private const int fuelused_ordinal = 5;
		private const int gpsdistance_ordinal = 6;
		private const int trackdistance_ordinal = 7;
		private const int roll_ordinal = 8;
		private const int pitch_ordinal = 9;
		private const int volume_ordinal = 10;
		private const int startdate_ordinal = 11;
		private const int startposid_ordinal = 12;
		private const int start_latitude_ordinal = 13;
		private const int start_longitude_ordinal = 14;
		private const int start_altitude_ordinal = 15;
		private const int start_speed_ordinal = 16;
		private const int start_track_ordinal = 17;
		private const int start_heading_ordinal = 18;
		private const int start_geofenceid_ordinal = 19;
		private const int pushstartdate_ordinal = 20;
		private const int pushstartposid_ordinal = 21;
		private const int pushstart_latitude_ordinal = 22;
		private const int pushstart_longitude_ordinal = 23;
		private const int pushstart_altitude_ordinal = 24;
		private const int pushstart_speed_ordinal = 25;
		private const int pushstart_track_ordinal = 26;
		private const int pushstart_heading_ordinal = 27;
		private const int pushstart_geofenceid_ordinal = 28;
		private const int pushenddate_ordinal = 29;
		private const int pushendposid_ordinal = 30;
		private const int pushend_latitude_ordinal = 31;
		private const int pushend_longitude_ordinal = 32;
		private const int pushend_altitude_ordinal = 33;
		private const int pushend_speed_ordinal = 34;
		private const int pushend_track_ordinal = 35;
		private const int pushend_heading_ordinal = 36;
		private const int pushend_geofenceid_ordinal = 37;
		private const int enddate_ordinal = 38;
		private const int endposid_ordinal = 39;
		private const int end_latitude_ordinal = 40;
		private const int end_longitude_ordinal = 41;
		private const int end_altitude_ordinal = 42;
		private const int end_speed_ordinal = 43;
		private const int end_track_ordinal = 44;
		private const int end_heading_ordinal = 45;
		private const int end_geofenceid_ordinal = 46;
		private const int flags_ordinal = 47;
		private const int enabled_ordinal = 48;
		private const int modified_ordinal = 49;
		private const int created_ordinal = 50;

		public DozerPushCycleProcedure(SessionToken token)
			: base(token, "DozerPushCycleHistory", token.DozerPushCycleBatchSize)
		{
		}

		/// <summary>
		/// The non-nullable getters (Id, DeviceId, Flags, Enabled, modified and created) expect
		/// their columns never to be DBNull; every other field is read through a nullable helper.
		/// </summary>
		protected override DozerPushCycle CreateDTO(DataTableReader reader, int version)
		{
			var result = new DozerPushCycle();

			result.Id = reader.GetInt64(id_ordinal);
			result.DeviceId = reader.GetInt32(deviceid_ordinal);
			result.MaterialId = reader.GetNullableInt32(materialid_ordinal);
			result.WorkDuration = reader.GetNullableTimeSpanFromFloatSeconds(worktime_ordinal);
			result.IdleDuration = reader.GetNullableTimeSpanFromFloatSeconds(idletime_ordinal);
			result.FuelUsed = reader.GetNullableFloat(fuelused_ordinal);
			result.GpsDistanceTravelled = reader.GetNullableFloat(gpsdistance_ordinal);
			result.TrackDistanceTravelled = reader.GetNullableFloat(trackdistance_ordinal);
			result.AverageRollAngle = reader.GetNullableFloat(roll_ordinal);
			result.AveragePitchAngle = reader.GetNullableFloat(pitch_ordinal);
			result.VolumePushed = reader.GetNullableFloat(volume_ordinal);
			result.UtcStartDate = reader.GetNullableUtcDateTime(startdate_ordinal);
			result.UtcPushStartDate = reader.GetNullableUtcDateTime(pushstartdate_ordinal);
			result.UtcPushEndDate = reader.GetNullableUtcDateTime(pushenddate_ordinal);
			result.UtcEndDate = reader.GetNullableUtcDateTime(enddate_ordinal);
			// The raw integer is cast straight to the flags enum with no range check, so any
			// stored value, including unknown bits, is kept as is.
			result.Flags = (DozerPushCycleFlags)reader.GetInt32(flags_ordinal);
			result.Enabled = reader.GetBoolean(enabled_ordinal);
			result.UtcLastModified = reader.GetUtcDateTime(modified_ordinal);
			// The dates and UtcCreated must be assigned before the position blocks below, because
			// each position copies UtcCreated and takes its timestamp from the matching cycle
			// date.
			result.UtcCreated = reader.GetUtcDateTime(created_ordinal);

			// A position is built only when its position-id column is non-null, and the other
			// columns in the block may still be null one by one. DeviceId comes from the cycle,
			// and a null start date gives the timestamp DataEntityBase.UtcMinValue.
			if (!reader.IsDBNull(startposid_ordinal))
				result.StartPosition = new GnssPosition
				{
					Id = reader.GetInt64(startposid_ordinal),
					DeviceId = result.DeviceId,
					Latitude = reader.GetNullableDouble(start_latitude_ordinal),
					Longitude = reader.GetNullableDouble(start_longitude_ordinal),
					Altitude = reader.GetNullableFloat(start_altitude_ordinal),
					Speed = reader.GetNullableFloat(start_speed_ordinal),
					Track = reader.GetNullableFloat(start_track_ordinal),
					GeofenceId = reader.GetNullableInt32(start_geofenceid_ordinal),
					UtcTimestamp = result.UtcStartDate ?? DataEntityBase.UtcMinValue,
					UtcCreated = result.UtcCreated,
				};

			// Same pattern for the push-start block, which is timed by UtcPushStartDate.
			if (!reader.IsDBNull(pushstartposid_ordinal))
				result.PushStartPosition = new GnssPosition
				{
					Id = reader.GetInt64(pushstartposid_ordinal),
					DeviceId = result.DeviceId,
					Latitude = reader.GetNullableDouble(pushstart_latitude_ordinal),
					Longitude = reader.GetNullableDouble(pushstart_longitude_ordinal),
					Altitude = reader.GetNullableFloat(pushstart_altitude_ordinal),
					Speed = reader.GetNullableFloat(pushstart_speed_ordinal),
					Track = reader.GetNullableFloat(pushstart_track_ordinal),
					GeofenceId = reader.GetNullableInt32(pushstart_geofenceid_ordinal),
					UtcTimestamp = result.UtcPushStartDate ?? DataEntityBase.UtcMinValue,
					UtcCreated = result.UtcCreated,
				};

			// Same pattern for the push-end block, which is timed by UtcPushEndDate.
			if (!reader.IsDBNull(pushendposid_ordinal))
				result.PushEndPosition = new GnssPosition
				{
					Id = reader.GetInt64(pushendposid_ordinal),
					DeviceId = result.DeviceId,
					Latitude = reader.GetNullableDouble(pushend_latitude_ordinal),
					Longitude = reader.GetNullableDouble(pushend_longitude_ordinal),
					Altitude = reader.GetNullableFloat(pushend_altitude_ordinal),
					Speed = reader.GetNullableFloat(pushend_speed_ordinal),
					Track = reader.GetNullableFloat(pushend_track_ordinal),
					GeofenceId = reader.GetNullableInt32(pushend_geofenceid_ordinal),
					UtcTimestamp = result.UtcPushEndDate ?? DataEntityBase.UtcMinValue,
					UtcCreated = result.UtcCreated,
				};

			// Same pattern for the end block, which is timed by UtcEndDate.
			if (!reader.IsDBNull(endposid_ordinal))
				result.EndPosition = new GnssPosition
				{
					Id = reader.GetInt64(endposid_ordinal),
					DeviceId = result.DeviceId,
					Latitude = reader.GetNullableDouble(end_latitude_ordinal),
					Longitude = reader.GetNullableDouble(end_longitude_ordinal),
					Altitude = reader.GetNullableFloat(end_altitude_ordinal),
					Speed = reader.GetNullableFloat(end_speed_ordinal),
					Track = reader.GetNullableFloat(end_track_ordinal),
					GeofenceId = reader.GetNullableInt32(end_geofenceid_ordinal),
					UtcTimestamp = result.UtcEndDate ?? DataEntityBase.UtcMinValue,
					UtcCreated = result.UtcCreated,
				};
			// A position whose id column was null is never assigned here, so that property keeps
			// whatever value the DTO gives it by default.
			return result;
		}
	}
}
