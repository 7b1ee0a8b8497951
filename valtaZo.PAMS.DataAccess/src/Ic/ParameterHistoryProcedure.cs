/*
 * Fetches parameter values page by page. The request can be narrowed to a set of parameter ids,
 * and each row maps to a ParameterValue by fixed column position. GetEntities builds a request,
 * enumerates one batch from GetBatch and moves the last id forward. It repeats until a batch comes
 * back short or the requested count is reached.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess.Ic
{
    internal sealed class ParameterHistoryProcedure : ProcedureBase<ParameterValue>
    {
        #region Ordinals
        private const int id_ordinal = 0;
        private const int deviceid_ordinal = 1;
        private const int timestamp_ordinal = 2;
        private const int vendorid_ordinal = 3;
        private const int parameterid_ordinal = 4;
        private const int value_ordinal = 5;
        #endregion

        public ParameterHistoryProcedure(SessionToken token) : base(token, "ParameterHistory", token.ParameterBatchSize) {}

        /// <summary>
        /// Paging works as in the other history procedures. The last id starts at id - 1 and is
        /// replaced by each yielded row's id, and each request asks for at most the per-roundtrip
        /// size.
        /// </summary>
        public IEnumerable<ParameterValue> GetEntities(int? deviceId, IEnumerable<uint> parameterIds, DateTime? startDate, DateTime? endDate, long? id, int? count, DateTime? modifiedSince) {
            
            int recordsToFetch = count ?? Int32.MaxValue;
            long? lastId = id.HasValue ? id.Value - 1 : new Nullable<long>();

            while(true) {
                XDocument requestContent = ParameterHistoryProcedure.CreateRequestContent(
                    deviceId,
                    parameterIds,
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

                recordsToFetch -= count2;
                if (count2 < _recordsPerRoundtrip || recordsToFetch <= 0)
                    break;
            }
        }

        /// <summary>
        /// Builds the shared request, then adds a paramids parameter to its data element when ids
        /// are given. A null list adds none, while an empty list adds an empty string.
        /// </summary>
        private static XDocument CreateRequestContent(int? deviceId, IEnumerable<uint> parameterIds, DateTime? startDate, DateTime? endDate, long? lastId, int count, DateTime? modifiedSince)
        {
            XDocument requestContent = CreateRequestContent(deviceId, startDate, endDate, lastId, count, modifiedSince);
            var dataElement = requestContent.Element("data");

            if (parameterIds != null)
            {
                string paramIdString = String.Join("|", parameterIds);

                // Ids are joined with '|', and a single id gets a trailing '|': [7, 9] becomes
                // "7|9" and [42] becomes "42|".
                if (parameterIds.Count() == 1)
                    paramIdString = paramIdString + '|';

                AddParameter(dataElement, "paramids", paramIdString);
            }

            return requestContent;
        }

        /// <summary>
        /// The single timestamp column fills both the reading time and the last update time. The
        /// parameter id is read as a signed int and cast to uint.
        /// </summary>
        protected override ParameterValue CreateDTO(DataTableReader reader, int version)
        {
            return new ParameterValue
            {
                Id = reader.GetInt64(id_ordinal),
                DeviceId = reader.GetInt32(deviceid_ordinal),
                UtcReadingTime = reader.GetUtcDateTime(timestamp_ordinal),
                UtcLastUpdate = reader.GetUtcDateTime(timestamp_ordinal),
                VendorId = reader.GetInt32(vendorid_ordinal),
                ParameterId = (uint)reader.GetInt32(parameterid_ordinal),
                Value = reader.GetDouble(value_ordinal)
            };
        }
    }
}
