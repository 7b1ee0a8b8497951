/*
 * Builds TruckLoadCycle objects from the rows of the "TruckLoadCycleHistory" procedure's result,
 * one row for each CreateDTO call. The first call resolves every needed column's position by name
 * and caches it in the ordinal fields. Every later row is read by those cached positions. The
 * version number passed in decides which later columns exist: the same thresholds gate both the
 * ordinal lookup and the row read, so a column is read only after its ordinal was resolved. The
 * start, load and dump points each become a GnssPosition, built only when that point's position id
 * is present.
 */
using System;
using System.Data;

namespace valtaZo.PAMS.DataAccess.Ic
{
    /// <summary>
    /// Supplies the per-row mapping for truck load cycles to ProcedureBase; the rest of the
    /// procedure handling lives in the base.
    /// </summary>
    internal sealed class TruckLoadCycleHistoryProcedure : ProcedureBase<TruckLoadCycle>
    {
        /// <summary>
        /// Cached column positions in the result set. They stay at zero until InitializeOrdinals
        /// runs, and version-gated ones also stay at zero when the version is below their
        /// threshold.
        /// </summary>
        private int id_ordinal;
        private int deviceid_ordinal;
        private int loaderid_ordinal;
        private int tonnage_ordinal;
        private int targettons_ordinal;
        private int fuelused_ordinal;
        private int loaderpasses_ordinal;
        private int gearchanges_ordinal;
        private int loadduration_ordinal;
        private int stoppedemptytime_ordinal;
        private int travelemptytime_ordinal;
        private int travelemptydistance_ordinal;
        private int stoppedloadedtime_ordinal;
        private int travelloadedtime_ordinal;
        private int travelloadeddistance_ordinal;
        private int idletime_ordinal;
        private int queuetime_ordinal;
        private int runtime_ordinal;
        private int startdate_ordinal;
        private int loaddate_ordinal;
        private int enddate_ordinal;
        private int materialid_ordinal;
        private int loadgroup_ordinal;
        private int loadgroup2_ordinal;
        private int startposid_ordinal;
        private int start_latitude_ordinal;
        private int start_longitude_ordinal;
        private int start_altitude_ordinal;
        private int start_speed_ordinal;
        private int start_track_ordinal;
        private int start_geofenceid_ordinal;
        private int loadposid_ordinal;
        private int load_latitude_ordinal;
        private int load_longitude_ordinal;
        private int load_altitude_ordinal;
        private int load_speed_ordinal;
        private int load_track_ordinal;
        private int load_geofenceid_ordinal;
        private int dumpposid_ordinal;
        private int dump_latitude_ordinal;
        private int dump_longitude_ordinal;
        private int dump_altitude_ordinal;
        private int dump_speed_ordinal;
        private int dump_track_ordinal;
        private int dump_geofenceid_ordinal;
        private int flags_ordinal;
        private int enabled_ordinal;
        private int modified_ordinal;
        private int created_ordinal;
        private int noteid_ordinal;

        /// <summary>
        /// Resolved only for version 10 or later results, which carry centre of gravity and planned
        /// source and destination columns.
        /// </summary>
        private int centre_of_gravity_x_ordinal;
        private int centre_of_gravity_y_ordinal;
        private int planned_source_id_ordinal;
        private int planned_destination_id_ordinal;
        /// <summary>
        /// Set once, after all ordinals are resolved. After that, the same instance reads every
        /// later row with the first layout and version it saw, so one instance should serve only
        /// readers of the same shape.
        /// </summary>
        private bool _initialized;

        /// <summary>
        /// Gives the base class the procedure name and the batch size taken from the session token.
        /// </summary>
        public TruckLoadCycleHistoryProcedure(SessionToken token) : base(token, "TruckLoadCycleHistory", token.TruckLoadCycleBatchSize) { }

        /// <summary>
        /// Maps each column name to its ordinal. GetOrdinal fails if a column is absent, so a
        /// result missing a column required by its version fails here rather than during the row
        /// read.
        /// </summary>
        private void InitializeOrdinals(DataTableReader reader, int version)
        {
            id_ordinal = reader.GetOrdinal("id");
            deviceid_ordinal = reader.GetOrdinal("deviceid");
            loaderid_ordinal = reader.GetOrdinal("loaderid");
            tonnage_ordinal = reader.GetOrdinal("tonnage");
            targettons_ordinal = reader.GetOrdinal("targettons");
            fuelused_ordinal = reader.GetOrdinal("fuelused");
            loaderpasses_ordinal = reader.GetOrdinal("loaderpasses");
            gearchanges_ordinal = reader.GetOrdinal("gearchanges");
            loadduration_ordinal = reader.GetOrdinal("loadduration");
            stoppedemptytime_ordinal = reader.GetOrdinal("stoppedemptytime");
            travelemptytime_ordinal = reader.GetOrdinal("travelemptytime");
            travelemptydistance_ordinal = reader.GetOrdinal("travelemptydistance");
            stoppedloadedtime_ordinal = reader.GetOrdinal("stoppedloadedtime");
            travelloadedtime_ordinal = reader.GetOrdinal("travelloadedtime");
            travelloadeddistance_ordinal = reader.GetOrdinal("travelloadeddistance");
            idletime_ordinal = reader.GetOrdinal("idletime");
            queuetime_ordinal = reader.GetOrdinal("queuetime");
            runtime_ordinal = reader.GetOrdinal("runtime");
            startdate_ordinal = reader.GetOrdinal("startdate");
            loaddate_ordinal = reader.GetOrdinal("loaddate");
            enddate_ordinal = reader.GetOrdinal("enddate");
            materialid_ordinal = reader.GetOrdinal("materialid");
            loadgroup_ordinal = reader.GetOrdinal("loadgroup");
            startposid_ordinal = reader.GetOrdinal("startposid");
            start_latitude_ordinal = reader.GetOrdinal("start_latitude");
            start_longitude_ordinal = reader.GetOrdinal("start_longitude");
            start_altitude_ordinal = reader.GetOrdinal("start_altitude");
            start_speed_ordinal = reader.GetOrdinal("start_speed");
            // The three track fields come from columns named with "heading" (start_heading,
            // load_heading, dump_heading), not "track".
            start_track_ordinal = reader.GetOrdinal("start_heading");
            start_geofenceid_ordinal = reader.GetOrdinal("start_geofenceid");
            loadposid_ordinal = reader.GetOrdinal("loadposid");
            load_latitude_ordinal = reader.GetOrdinal("load_latitude");
            load_longitude_ordinal = reader.GetOrdinal("load_longitude");
            load_altitude_ordinal = reader.GetOrdinal("load_altitude");
            load_speed_ordinal = reader.GetOrdinal("load_speed");
            load_track_ordinal = reader.GetOrdinal("load_heading");
            load_geofenceid_ordinal = reader.GetOrdinal("load_geofenceid");
            dumpposid_ordinal = reader.GetOrdinal("dumpposid");
            dump_latitude_ordinal = reader.GetOrdinal("dump_latitude");
            dump_longitude_ordinal = reader.GetOrdinal("dump_longitude");
            dump_altitude_ordinal = reader.GetOrdinal("dump_altitude");
            dump_speed_ordinal = reader.GetOrdinal("dump_speed");
            dump_track_ordinal = reader.GetOrdinal("dump_heading");
            dump_geofenceid_ordinal = reader.GetOrdinal("dump_geofenceid");

            // Each threshold adds columns cumulatively. For example, version 8 resolves flags,
            // enabled, modified, created and loadgroup2, but not notes or the version 10 columns.
            // No column is added at 6, so versions 5 and 6 resolve the same set.
            if (version >= 3)
                flags_ordinal = reader.GetOrdinal("flags");

            if (version >= 4)
                enabled_ordinal = reader.GetOrdinal("enabled");

            if (version >= 5)
                modified_ordinal = reader.GetOrdinal("modified");

            if (version >= 7)
                created_ordinal = reader.GetOrdinal("created");

            if (version >= 8)
                loadgroup2_ordinal = reader.GetOrdinal("loadgroup2");

            // The note text lives in a column named "notes", even though the field is called
            // noteid_ordinal.
            if (version >= 9)
                noteid_ordinal = reader.GetOrdinal("notes");

            if (version >= 10)
            {
                centre_of_gravity_x_ordinal = reader.GetOrdinal("cogx");
                centre_of_gravity_y_ordinal = reader.GetOrdinal("cogy");
                planned_source_id_ordinal = reader.GetOrdinal("plannedsrcid");
                planned_destination_id_ordinal = reader.GetOrdinal("planneddstid");
            }

            // This is the last step, so if any GetOrdinal call throws, the flag stays false and
            // the next CreateDTO call retries the whole lookup.
            _initialized = true;
        }

        /// <summary>
        /// Called with one reader row and the result version; it returns a new TruckLoadCycle
        /// filled from that row.
        /// </summary>
        protected override TruckLoadCycle CreateDTO(DataTableReader reader, int version)
        {
            // Lazy initialization on the first row. It needs a live reader, because ordinals come
            // from the actual result columns.
            if (!_initialized)
                InitializeOrdinals(reader, version);

            var s = new TruckLoadCycle();
            // Id and DeviceId use non-nullable getters, so every row must have both. The remaining
            // core fields go through the GetNullable helpers.
            s.Id = reader.GetInt64(id_ordinal);
            s.DeviceId = reader.GetInt32(deviceid_ordinal);
            s.LoaderId = reader.GetNullableInt32(loaderid_ordinal);
            s.Tonnage = reader.GetNullableFloat(tonnage_ordinal);
            s.TargetTons = reader.GetNullableFloat(targettons_ordinal);
            s.FuelUsed = reader.GetNullableFloat(fuelused_ordinal);
            s.LoaderPasses = reader.GetNullableInt32(loaderpasses_ordinal);
            s.GearChanges = reader.GetNullableInt32(gearchanges_ordinal);
            s.LoadDuration = reader.GetNullableTimeSpanFromInt64Milliseconds(loadduration_ordinal);
            s.StoppedEmptyTime = reader.GetNullableTimeSpanFromInt64Milliseconds(stoppedemptytime_ordinal);
            s.TravelEmptyTime = reader.GetNullableTimeSpanFromInt64Milliseconds(travelemptytime_ordinal);
            s.TravelEmptyDistance = reader.GetNullableInt32(travelemptydistance_ordinal);
            s.StoppedLoadedTime = reader.GetNullableTimeSpanFromInt64Milliseconds(stoppedloadedtime_ordinal);
            s.TravelLoadedTime = reader.GetNullableTimeSpanFromInt64Milliseconds(travelloadedtime_ordinal);
            s.TravelLoadedDistance = reader.GetNullableInt32(travelloadeddistance_ordinal);
            s.EngineIdlingTime = reader.GetNullableTimeSpanFromInt64Milliseconds(idletime_ordinal);
            s.QueueingTime = reader.GetNullableTimeSpanFromInt64Milliseconds(queuetime_ordinal);
            s.EngineRunningTime = reader.GetNullableTimeSpanFromInt64Milliseconds(runtime_ordinal);
            s.UtcStartTime = reader.GetNullableUtcDateTime(startdate_ordinal);
            s.UtcLoadDate = reader.GetNullableUtcDateTime(loaddate_ordinal);
            s.UtcEndTime = reader.GetNullableUtcDateTime(enddate_ordinal);
            s.MaterialId = reader.GetNullableInt32(materialid_ordinal);
            s.LoadGroupId = reader.GetNullableInt32(loadgroup_ordinal);

            // The position id decides whether a start position exists. When it is present, the
            // coordinate columns are still read individually, so a position can exist with null
            // latitude or longitude. DeviceId is copied from the cycle. The timestamp falls back
            // to DataEntityBase.UtcMinValue when the cycle has no start time.
            if (!reader.IsDBNull(startposid_ordinal))
                s.StartPosition = new GnssPosition
                {
                    Id = reader.GetInt64(startposid_ordinal),
                    DeviceId = s.DeviceId,
                    UtcTimestamp = s.UtcStartTime ?? DataEntityBase.UtcMinValue,
                    Latitude = reader.GetNullableDouble(start_latitude_ordinal),
                    Longitude = reader.GetNullableDouble(start_longitude_ordinal),
                    Altitude = reader.GetNullableFloat(start_altitude_ordinal),
                    Speed = reader.GetNullableFloat(start_speed_ordinal),
                    Track = reader.GetNullableFloat(start_track_ordinal),
                    GeofenceId = reader.GetNullableInt32(start_geofenceid_ordinal)
                };

            // Built the same way as the start point, but the timestamp comes from UtcLoadDate. A
            // cycle with a load position id and no load date gets a position stamped UtcMinValue.
            if (!reader.IsDBNull(loadposid_ordinal))
                s.LoadPosition = new GnssPosition
                {
                    Id = reader.GetInt64(loadposid_ordinal),
                    DeviceId = s.DeviceId,
                    UtcTimestamp = s.UtcLoadDate ?? DataEntityBase.UtcMinValue,
                    Latitude = reader.GetNullableDouble(load_latitude_ordinal),
                    Longitude = reader.GetNullableDouble(load_longitude_ordinal),
                    Altitude = reader.GetNullableFloat(load_altitude_ordinal),
                    Speed = reader.GetNullableFloat(load_speed_ordinal),
                    Track = reader.GetNullableFloat(load_track_ordinal),
                    GeofenceId = reader.GetNullableInt32(load_geofenceid_ordinal)
                };

            // The dump point takes its timestamp from UtcEndTime, so the three positions are
            // stamped with the start, load and end times of the cycle.
            if (!reader.IsDBNull(dumpposid_ordinal))
                s.DumpPosition = new GnssPosition
                {
                    Id = reader.GetInt64(dumpposid_ordinal),
                    DeviceId = s.DeviceId,
                    UtcTimestamp = s.UtcEndTime ?? DataEntityBase.UtcMinValue,
                    Latitude = reader.GetNullableDouble(dump_latitude_ordinal),
                    Longitude = reader.GetNullableDouble(dump_longitude_ordinal),
                    Altitude = reader.GetNullableFloat(dump_altitude_ordinal),
                    Speed = reader.GetNullableFloat(dump_speed_ordinal),
                    Track = reader.GetNullableFloat(dump_track_ordinal),
                    GeofenceId = reader.GetNullableInt32(dump_geofenceid_ordinal)
                };

            // These thresholds must match those in InitializeOrdinals exactly. Reading a gated
            // field below its threshold would use an ordinal still at zero, which is the id
            // column. The integer is cast directly to TruckLoadCycleFlags without checking which
            // bits are set.
            if (version >= 3)
                s.Flags = (TruckLoadCycleFlags)reader.GetInt32(flags_ordinal);

            if (version >= 4)
                s.Enabled = reader.GetBoolean(enabled_ordinal);

            if (version >= 5)
                s.UtcLastModified = reader.GetNullableUtcDateTime(modified_ordinal);

            // Unlike modified, created uses the non-nullable getter, so a version 7 or later row
            // needs a created value.
            if (version >= 7)
                s.UtcCreated = reader.GetUtcDateTime(created_ordinal);

            if (version >= 8)
                s.LoadGroup2Id = reader.GetNullableInt32(loadgroup2_ordinal);

            if (version >= 9)
                s.Note = reader.GetNullableString(noteid_ordinal);

            if (version >= 10)
            {
                // The column is read as a nullable Int16 and narrowed to sbyte?. Null stays null.
                // In an unchecked context, a value outside -128 to 127 wraps, so 200 becomes -56.
                s.CentreOfGravityX = (sbyte?)reader.GetNullableInt16(centre_of_gravity_x_ordinal);
                s.CentreOfGravityY = (sbyte?)reader.GetNullableInt16(centre_of_gravity_y_ordinal);
                s.PlannedSourceId = reader.GetNullableInt32(planned_source_id_ordinal);
                s.PlannedDestinationId = reader.GetNullableInt32(planned_destination_id_ordinal);
            }

            // Fields whose version threshold was not reached keep the defaults that new
            // TruckLoadCycle() gave them.
            return s;
        }
    }
}
