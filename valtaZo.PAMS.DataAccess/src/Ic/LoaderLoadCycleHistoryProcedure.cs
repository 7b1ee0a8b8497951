/*
 * Fetches loader load cycles and their loader passes through HTTP requests, and yields each cycle
 * with its passes attached. GetEntitiesInclPasses pages through the results by last id. For each
 * page, GetBatch sends one request and reads the returned DataSet, which has two tables. It first
 * reads every pass from table 1 into a list, then turns each row of table 0 into a cycle and
 * attaches the passes whose cycle id matches. Column ordinals are looked up by name on the first
 * row read and cached in fields, and later batches reuse them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess.Ic
{
    internal sealed class LoaderLoadCycleHistoryProcedure : ProcedureBase<LoaderLoadCycle>
    {
        #region Ordinals
        /// <summary>
        /// Positions of the cycle columns in table 0; they stay unset until
        /// InitializeLoadCycleOrdinals runs on the first cycle row.
        /// </summary>
        private int id_ordinal;
        private int deviceid_ordinal;
        private int truckid_ordinal;
        private int tonnage_ordinal;
        private int targettons_ordinal;
        private int fuelused_ordinal;
        private int loaderpasses_ordinal;
        private int loadduration_ordinal;
        private int runtime_ordinal;
        private int startdate_ordinal;
        private int enddate_ordinal;
        private int materialid_ordinal;
        private int flags_ordinal;
        private int enabled_ordinal;
        private int modified_ordinal;
        private int created_ordinal;

        /// <summary>
        /// Positions of the pass columns in table 1, kept apart from the cycle ordinals because
        /// both tables have columns named id, tonnage, modified and created.
        /// </summary>
        private int load_pass_id_ordinal;
        private int cycle_id_ordinal;
        private int load_pass_tonnage_ordinal;
        private int load_pass_startdate_ordinal;
        private int load_pass_enddate_ordinal;
        private int load_pass_modified_ordinal;
        private int load_pass_created_ordinal;

        /// <summary>
        /// Set once the matching ordinals are resolved and never cleared, so the lookup runs only
        /// once for the lifetime of this instance.
        /// </summary>
        private bool _loadCyclesinitialized;
        private bool _loadPassesinitialized;

        #endregion

        public LoaderLoadCycleHistoryProcedure(SessionToken token) : base(token, "LoaderLoadCycleHistory", token.LoaderLoadCycleBatchSize) {}


        /// <summary>
        /// Looks up each column by name, so the mapping does not depend on column order; GetOrdinal
        /// throws if the response lacks a column.
        /// </summary>
        private void InitializeLoadCycleOrdinals(System.Data.DataTableReader reader, int version)
        {

            this.id_ordinal = reader.GetOrdinal("id");
            this.deviceid_ordinal = reader.GetOrdinal("deviceid");
            this.truckid_ordinal = reader.GetOrdinal("truckid");
            this.tonnage_ordinal = reader.GetOrdinal("tonnage");
            this.targettons_ordinal = reader.GetOrdinal("targettons");
            this.fuelused_ordinal = reader.GetOrdinal("fuelused");
            this.loaderpasses_ordinal = reader.GetOrdinal("loaderpasses");
            this.loadduration_ordinal = reader.GetOrdinal("loadduration");
            this.runtime_ordinal = reader.GetOrdinal("runtime");
            this.startdate_ordinal = reader.GetOrdinal("startdate");
            this.enddate_ordinal = reader.GetOrdinal("enddate");
            this.materialid_ordinal = reader.GetOrdinal("materialid");
            this.flags_ordinal = reader.GetOrdinal("flags");
            this.enabled_ordinal = reader.GetOrdinal("enabled");
            this.modified_ordinal = reader.GetOrdinal("modified");
            this.created_ordinal = reader.GetOrdinal("created");

            _loadCyclesinitialized = true;;
        }

        /// <summary>
        /// The pass table names its times starttime and dumptime; they fill the pass's start and
        /// end time fields.
        /// </summary>
        private void InitializeLoadPassOrdinals(System.Data.DataTableReader reader, int version)
        {
            this.cycle_id_ordinal = reader.GetOrdinal("cycleid");
            this.load_pass_id_ordinal = reader.GetOrdinal("id");
            this.load_pass_tonnage_ordinal = reader.GetOrdinal("tonnage");
            this.load_pass_startdate_ordinal = reader.GetOrdinal("starttime");
            this.load_pass_enddate_ordinal = reader.GetOrdinal("dumptime");
            this.load_pass_modified_ordinal = reader.GetOrdinal("modified");
            this.load_pass_created_ordinal = reader.GetOrdinal("created");

            _loadPassesinitialized = true;;
        }


        /// <summary>
        /// As an iterator method, this sends nothing until the result is first enumerated, and each
        /// enumeration sends a new request.
        /// </summary>
        IEnumerable<LoaderLoadCycle> GetBatch(string requestContent)
        {
            HttpWebRequest request = this.CreateHttpWebRequest();
            WriteRequestContentToRequestStream(request, requestContent);

            DataSet ds;
            if (TryGetDataSet(request, out ds))
            {
                int version = GetResponseVersion(ds);
                List<LoaderLoadPass> loadPasses = new List<LoaderLoadPass>();

                // All passes must be in memory before any cycle is built, because any cycle row
                // may own any pass row.
                using (DataTableReader reader = ds.Tables[1].CreateDataReader())
                {
                    while (reader.Read())
                    {
                        loadPasses.Add(CreateLoadPassDTO(reader, version));
                    }
                }

                // Cycles are yielded one at a time, so the caller sees each one as soon as its row
                // is mapped.
                using (DataTableReader reader = ds.Tables[0].CreateDataReader())
                {
                    while (reader.Read())
                    {
                        yield return CreateDTO(reader, version, loadPasses);
                    }
                }
            }
        }



       

        /// <summary>
        /// Maps one pass row; the created column is resolved but not copied onto the entity.
        /// </summary>
        private LoaderLoadPass CreateLoadPassDTO(DataTableReader reader, int version)
        {
            if (!_loadPassesinitialized)
                this.InitializeLoadPassOrdinals(reader, version);

            LoaderLoadPass entity = new LoaderLoadPass() { Id = reader.GetInt64(this.load_pass_id_ordinal), LoaderLoadCycleId = reader.GetInt64(this.cycle_id_ordinal) };

            entity.Tonnage = reader.GetNullableFloat(this.load_pass_tonnage_ordinal);
            entity.UtcEndTime = reader.GetNullableUtcDateTime(this.load_pass_enddate_ordinal);
            entity.UtcStartTime = reader.GetNullableUtcDateTime(this.load_pass_startdate_ordinal);
            entity.UtcLastModified = reader.GetNullableUtcDateTime(this.load_pass_modified_ordinal);

            return entity;
        }

        /// <summary>
        /// Maps the same columns as the override below and then attaches passes; changes to the
        /// column mapping must be made in both.
        /// </summary>
        private LoaderLoadCycle CreateDTO(DataTableReader reader, int version, IEnumerable<LoaderLoadPass> loadPasses)
        {

            if (!_loadCyclesinitialized)
                this.InitializeLoadCycleOrdinals(reader, version);

            LoaderLoadCycle loaderLoadCycle = new LoaderLoadCycle { Id = reader.GetInt64(this.id_ordinal), DeviceId = reader.GetInt32(this.deviceid_ordinal), TruckId = reader.GetNullableInt32(this.truckid_ordinal) };
            loaderLoadCycle.Tonnage = reader.GetNullableFloat(this.tonnage_ordinal);
            loaderLoadCycle.TargetTons = reader.GetNullableFloat(this.targettons_ordinal);
            loaderLoadCycle.FuelUsed = reader.GetNullableFloat(this.fuelused_ordinal);
            loaderLoadCycle.LoaderPasses = reader.GetNullableInt32(this.loaderpasses_ordinal);
            loaderLoadCycle.LoadDuration = reader.GetNullableTimeSpanFromInt64Milliseconds(this.loadduration_ordinal);
            loaderLoadCycle.EngineRunningTime = reader.GetNullableTimeSpanFromInt64Milliseconds(this.runtime_ordinal);
            loaderLoadCycle.UtcStartTime = reader.GetNullableUtcDateTime(this.startdate_ordinal);
            loaderLoadCycle.UtcEndTime = reader.GetNullableUtcDateTime(this.enddate_ordinal);
            loaderLoadCycle.MaterialId = reader.GetNullableInt32(this.materialid_ordinal);
            loaderLoadCycle.Flags = (LoaderLoadCycleFlags)reader.GetInt32(this.flags_ordinal);
            loaderLoadCycle.Enabled = reader.GetBoolean(this.enabled_ordinal);
            loaderLoadCycle.UtcLastModified = reader.GetNullableUtcDateTime(this.modified_ordinal);
            loaderLoadCycle.UtcCreated = reader.GetUtcDateTime(this.created_ordinal);

            LoaderLoadCycle ld = loaderLoadCycle;
            // Scans the whole pass list for every cycle: 50 cycles and 400 passes make 20,000
            // comparisons. A pass whose cycle id matches no cycle in the batch is dropped.
            foreach (var load in loadPasses)
            {
                if (load.LoaderLoadCycleId == ld.Id)
                    ld.LoaderLoadPasses.Add(load);
            }

            return ld;
        }

        /// <summary>
        /// Override used through ProcedureBase; it builds a cycle with an empty set of passes
        /// attached.
        /// </summary>
        protected override LoaderLoadCycle CreateDTO(DataTableReader reader, int version)
        {
            if (!_loadCyclesinitialized)
                this.InitializeLoadCycleOrdinals(reader, version);

            LoaderLoadCycle loaderLoadCycle = new LoaderLoadCycle { Id = reader.GetInt64(this.id_ordinal), DeviceId = reader.GetInt32(this.deviceid_ordinal), TruckId = reader.GetNullableInt32(this.truckid_ordinal) };
            loaderLoadCycle.Tonnage = reader.GetNullableFloat(this.tonnage_ordinal);
            loaderLoadCycle.TargetTons = reader.GetNullableFloat(this.targettons_ordinal);
            loaderLoadCycle.FuelUsed = reader.GetNullableFloat(this.fuelused_ordinal);
            loaderLoadCycle.LoaderPasses = reader.GetNullableInt32(this.loaderpasses_ordinal);
            loaderLoadCycle.LoadDuration = reader.GetNullableTimeSpanFromInt64Milliseconds(this.loadduration_ordinal);
            loaderLoadCycle.EngineRunningTime = reader.GetNullableTimeSpanFromInt64Milliseconds(this.runtime_ordinal);
            loaderLoadCycle.UtcStartTime = reader.GetNullableUtcDateTime(this.startdate_ordinal);
            loaderLoadCycle.UtcEndTime = reader.GetNullableUtcDateTime(this.enddate_ordinal);
            loaderLoadCycle.MaterialId = reader.GetNullableInt32(this.materialid_ordinal);
            loaderLoadCycle.Flags = (LoaderLoadCycleFlags)reader.GetInt32(this.flags_ordinal);
            loaderLoadCycle.Enabled = reader.GetBoolean(this.enabled_ordinal);
            loaderLoadCycle.UtcLastModified = reader.GetNullableUtcDateTime(this.modified_ordinal);
            loaderLoadCycle.UtcCreated = reader.GetUtcDateTime(this.created_ordinal);

            return loaderLoadCycle;
        }
        /// <summary>
        /// The request's last id is replaced after each yielded row with that row's id, so the next
        /// request starts after the previous batch. Starting from id - 1 puts id itself first in
        /// line.
        /// </summary>
        internal IEnumerable<LoaderLoadCycle> GetEntitiesInclPasses(int? deviceId, DateTime? startDate, DateTime? endDate, long? id, int? count, DateTime? modifiedSince) {

            // With no count the loop runs until a batch comes back short of the per-roundtrip
            // size.
            int recordsToFetch = count ?? Int32.MaxValue;
            long? lastId = id.HasValue ? id - 1 : null;

            while(true) {
                // Each request asks for the smaller of the records still wanted and the
                // per-roundtrip size. With count 250 and a size of 100 the requests ask for 100,
                // 100 and 50.
                XDocument requestContent = CreateRequestContent(
                    deviceId,
                    startDate,
                    endDate,
                    lastId,
                    Math.Min(recordsToFetch, this._recordsPerRoundtrip),
                    modifiedSince);

                var entities = GetBatch(requestContent.ToString());
                int count2 = 0;

                foreach (var entity in entities) {
                    yield return entity;
                    lastId = entity.Id;
                    count2++;
                }

                // The loop stops when a batch holds fewer rows than the per-roundtrip size or when
                // the count is used up. In the example above, 250 drops to 150, 50 and then 0.
                recordsToFetch -= count2;
                if (count2 < _recordsPerRoundtrip || recordsToFetch <= 0)
                    break;
            }
        }
    }
}
