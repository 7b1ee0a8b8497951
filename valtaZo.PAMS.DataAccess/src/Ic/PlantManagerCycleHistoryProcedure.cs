/*
 * Turns rows of the "PlantManagerCycleHistory" response into PlantManagerCycle objects, each with
 * start, on and off phases. Columns are looked up by name, not fixed position. The lookup runs on
 * the first row this instance reads and is cached in instance fields, so every later row and batch
 * reuses the same positions. Each phase always gets its timestamp, but its GnssPosition is built
 * only when both the phase's position id and date are non-null.
 */
using System;
using System.Data;

namespace valtaZo.PAMS.DataAccess.Ic
{
	/// <summary>
	/// Fetches time-data set of plant manager cycles from the FleetManager database.
	/// </summary>
	internal sealed class PlantManagerCycleHistoryProcedure : ProcedureBase<PlantManagerCycle>
	{
		/// <summary>
		/// Each field stays -1 until InitializeOrdinals stores the real column position. Before
		/// that it is not a valid ordinal.
		/// </summary>
		private int id_ordinal = -1;
		private int deviceid_ordinal = -1;
		private int start_date_ordinal = -1;
		private int start_posid_ordinal = -1;
		private int start_latitude_ordinal = -1;
		private int start_longitude_ordinal = -1;
		private int start_altitude_ordinal = -1;
		private int start_speed_ordinal = -1;
		private int start_track_ordinal = -1;
		private int start_heading_ordinal = -1;
		private int start_geofenceid_ordinal = -1;
		private int on_date_ordinal = -1;
		private int on_method_ordinal = -1;
		private int on_smu_ordinal = -1;
		private int on_posid_ordinal = -1;
		private int on_latitude_ordinal = -1;
		private int on_longitude_ordinal = -1;
		private int on_altitude_ordinal = -1;
		private int on_speed_ordinal = -1;
		private int on_track_ordinal = -1;
		private int on_heading_ordinal = -1;
		private int on_geofenceid_ordinal = -1;
		private int off_date_ordinal = -1;
		private int off_method_ordinal = -1;
		private int off_smu_ordinal = -1;
		private int off_posid_ordinal = -1;
		private int off_latitude_ordinal = -1;
		private int off_longitude_ordinal = -1;
		private int off_altitude_ordinal = -1;
		private int off_speed_ordinal = -1;
		private int off_track_ordinal = -1;
		private int off_heading_ordinal = -1;
		private int off_geofenceid_ordinal = -1;
		private int fuelused_ordinal = -1;
        private int flags_ordinal = -1;
		private int enabled_ordinal = -1;
		private int modified_ordinal = -1;
		private int created_ordinal = -1;

		/// <summary>
		/// Once true, the ordinals are never looked up again for this instance. Every later batch
		/// must therefore share the first batch's column layout.
		/// </summary>
		private bool _initialized = false;

		/// <summary>
		/// The token's general BatchSize sets the per-roundtrip size. A batch with fewer rows ends
		/// paging in GetEntities.
		/// </summary>
		public PlantManagerCycleHistoryProcedure(SessionToken token)
			: base(token, "PlantManagerCycleHistory", token.BatchSize)
		{
		}

		/// <summary>
		/// Each of the 38 ordinals is resolved by column name. Column order in the response does
		/// not matter, but every named column must exist, otherwise GetOrdinal throws.
		/// </summary>
		private void InitializeOrdinals(DataTableReader reader, int version)
		{
			id_ordinal = reader.GetOrdinal("id");
			deviceid_ordinal = reader.GetOrdinal("deviceid");
			start_date_ordinal = reader.GetOrdinal("startdate");
			start_posid_ordinal = reader.GetOrdinal("startposid");
			start_latitude_ordinal = reader.GetOrdinal("start_latitude");
			start_longitude_ordinal = reader.GetOrdinal("start_longitude");
			start_altitude_ordinal = reader.GetOrdinal("start_altitude");
			start_speed_ordinal = reader.GetOrdinal("start_speed");
			start_track_ordinal = reader.GetOrdinal("start_heading");
			start_geofenceid_ordinal = reader.GetOrdinal("start_geofenceid");
			start_heading_ordinal = reader.GetOrdinal("start_heading");
			on_date_ordinal = reader.GetOrdinal("ondate");
			on_method_ordinal = reader.GetOrdinal("onmethod");
			on_smu_ordinal = reader.GetOrdinal("onsmu");
			on_posid_ordinal = reader.GetOrdinal("onposid");
			on_latitude_ordinal = reader.GetOrdinal("on_latitude");
			on_longitude_ordinal = reader.GetOrdinal("on_longitude");
			on_altitude_ordinal = reader.GetOrdinal("on_altitude");
			on_speed_ordinal = reader.GetOrdinal("on_speed");
			on_track_ordinal = reader.GetOrdinal("on_heading");
			on_geofenceid_ordinal = reader.GetOrdinal("on_geofenceid");
			on_heading_ordinal = reader.GetOrdinal("on_heading");
			off_date_ordinal = reader.GetOrdinal("offdate");
			off_method_ordinal = reader.GetOrdinal("offmethod");
			off_smu_ordinal = reader.GetOrdinal("offsmu");
			off_posid_ordinal = reader.GetOrdinal("offposid");
			off_latitude_ordinal = reader.GetOrdinal("off_latitude");
			off_longitude_ordinal = reader.GetOrdinal("off_longitude");
			off_altitude_ordinal = reader.GetOrdinal("off_altitude");
			off_speed_ordinal = reader.GetOrdinal("off_speed");
			off_track_ordinal = reader.GetOrdinal("off_heading");
			off_geofenceid_ordinal = reader.GetOrdinal("off_geofenceid");
			off_heading_ordinal = reader.GetOrdinal("off_heading");
			fuelused_ordinal = reader.GetOrdinal("fuelused");
			flags_ordinal = reader.GetOrdinal("flags");
			enabled_ordinal = reader.GetOrdinal("enabled");
			modified_ordinal = reader.GetOrdinal("modified");
			created_ordinal = reader.GetOrdinal("created");

			// The flag is set only after every lookup succeeds. If a lookup throws, the next
			// CreateDTO call tries the whole lookup again.
			_initialized = true;
		}

		protected override PlantManagerCycle CreateDTO(DataTableReader reader, int version)
		{
			// Only the first call on an instance pays for the name lookups.
			if (!_initialized)
				InitializeOrdinals(reader, version);

			PlantManagerCycle dto = new PlantManagerCycle();

			dto.Id = reader.GetInt64(id_ordinal);
			dto.DeviceId = reader.GetInt32(deviceid_ordinal);
			// Flags is read as int and reinterpreted as uint, so -1 becomes 4294967295 under
			// default unchecked arithmetic.
			dto.Flags = (uint)reader.GetInt32(flags_ordinal);

			// The start time is kept even when no start position can be built.
			dto.UtcStartTime = reader.GetNullableUtcDateTime(start_date_ordinal);

			// Both the position id and the date must be non-null. That makes the GetUtcDateTime
			// call below meet a value, and the ?? 0 fallback for Id is not reached. Latitude may
			// still be null. Example: a row with startdate set but startposid null gets
			// UtcStartTime and a null StartPosition.
			if (!(reader.IsDBNull(start_posid_ordinal) || reader.IsDBNull(start_date_ordinal)))
			{
				dto.StartPosition = new GnssPosition
				{
					Id = reader.GetNullableInt64(start_posid_ordinal) ?? 0,
					DeviceId = dto.DeviceId,
					UtcTimestamp = reader.GetUtcDateTime(start_date_ordinal),
					Latitude = reader.GetNullableDouble(start_latitude_ordinal),
					Longitude = reader.GetNullableDouble(start_longitude_ordinal),
					Altitude = reader.GetNullableFloat(start_altitude_ordinal),
					Speed = reader.GetNullableFloat(start_speed_ordinal),
					Track = reader.GetNullableFloat(start_track_ordinal),
					Heading = reader.GetNullableFloat(start_heading_ordinal),
					GeofenceId = reader.GetNullableInt32(start_geofenceid_ordinal)
				};
			}

			// The on time is stored independently of the on position.
			dto.UtcOnTime = reader.GetNullableUtcDateTime(on_date_ordinal);

			// Same posid-and-date rule as the start phase, applied to the on columns.
			if (!(reader.IsDBNull(on_posid_ordinal) || reader.IsDBNull(on_date_ordinal)))
			{
				dto.OnPosition = new GnssPosition
				{
					Id = reader.GetNullableInt64(on_posid_ordinal) ?? 0,
					DeviceId = dto.DeviceId,
					UtcTimestamp = reader.GetUtcDateTime(on_date_ordinal),
					Latitude = reader.GetNullableDouble(on_latitude_ordinal),
					Longitude = reader.GetNullableDouble(on_longitude_ordinal),
					Altitude = reader.GetNullableFloat(on_altitude_ordinal),
					Speed = reader.GetNullableFloat(on_speed_ordinal),
					Track = reader.GetNullableFloat(on_track_ordinal),
					Heading = reader.GetNullableFloat(on_heading_ordinal),
					GeofenceId = reader.GetNullableInt32(on_geofenceid_ordinal)
				};
			}

			// Method and SMU are read as nullable values whether or not an on position was built.
			dto.OnMethod = reader.GetNullableInt32(on_method_ordinal);
			dto.OnSmu = reader.GetNullableInt64(on_smu_ordinal);

			// The off time is stored independently of the off position.
			dto.UtcOffTime = reader.GetNullableUtcDateTime(off_date_ordinal);

			// Same posid-and-date rule, applied to the off columns.
			if (!(reader.IsDBNull(off_posid_ordinal) || reader.IsDBNull(off_date_ordinal)))
			{
				dto.OffPosition = new GnssPosition
				{
					Id = reader.GetNullableInt64(off_posid_ordinal) ?? 0,
					DeviceId = dto.DeviceId,
					UtcTimestamp = reader.GetUtcDateTime(off_date_ordinal),
					Latitude = reader.GetNullableDouble(off_latitude_ordinal),
					Longitude = reader.GetNullableDouble(off_longitude_ordinal),
					Altitude = reader.GetNullableFloat(off_altitude_ordinal),
					Speed = reader.GetNullableFloat(off_speed_ordinal),
					Track = reader.GetNullableFloat(off_track_ordinal),
					Heading = reader.GetNullableFloat(off_heading_ordinal),
					GeofenceId = reader.GetNullableInt32(off_geofenceid_ordinal)
				};
			}

			dto.OffMethod = reader.GetNullableInt32(off_method_ordinal);
			dto.OffSmu = reader.GetNullableInt64(off_smu_ordinal);
			// The float is widened to double?, so a stored 0.1f arrives as about
			// 0.100000001490116, not exactly 0.1.
			dto.FuelUsed = (double?)reader.GetNullableFloat(fuelused_ordinal);
			// Enabled and created use non-nullable getters, so they are read as required values.
			// Modified may be null.
			dto.IsEnabled = reader.GetBoolean(enabled_ordinal);
			dto.UtcLastModified = reader.GetNullableUtcDateTime(modified_ordinal);
			dto.UtcCreated = reader.GetUtcDateTime(created_ordinal);

			return dto;
		}
	}
}
