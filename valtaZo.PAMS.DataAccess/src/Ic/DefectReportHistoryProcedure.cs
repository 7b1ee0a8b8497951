/*
 * Fetches defect report history from the server in pages and turns the two tables of each response
 * into DefectReport objects. GetEntities drives a keyset loop in which each request asks for
 * records after the last Id seen, up to one round-trip's worth. GetBatch sends the request and
 * reads the DataSet, and the private CreateDTO maps one report row together with its action tag
 * ids from the second table. Everything is lazy, so no request is made until the result is
 * enumerated.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess.Ic
{
    internal sealed class DefectReportHistoryProcedure : ProcedureBase<DefectReport>
    {
        private const int id_ordinal = 0;
        private const int srcid_ordinal = 1;
        private const int defectid_ordinal = 2;
        private const int reportedby_ordinal = 3;
        private const int assignedto_ordinal = 4;
        private const int scheduledrepairdate_ordinal = 5;
        private const int notes_ordinal = 6;
        private const int reporternotes_ordinal = 7;
        private const int workorder_ordinal = 8;
        private const int startdate_ordinal = 9;
        private const int enddate_ordinal = 10;
        private const int expirydate_ordinal = 11;
        private const int status_ordinal = 12;
        private const int modifieddate_ordinal = 13;
        private const int createddate_ordinal = 14;
        /// <summary>
        /// These three ordinals index table 1, not table 0, so they reuse small values. Each row of
        /// table 1 pairs a defect report id with an action tag id.
        /// </summary>
        private const int defectreport_ordinal = 1;
        private const int actionid_ordinal = 2;
        private const int actioncreated_ordinal = 3;

        public DefectReportHistoryProcedure(SessionToken token)
            : base(token, "DefectReportHistory", token.BatchSize)
        {
        }

        internal IEnumerable<DefectReport> GetEntities(int? deviceId, DateTime? startDate, DateTime? endDate, long? id, int? count, DateTime? modifiedSince)
        {
            // A null count means no limit. Example with 100 per round-trip and a count of 250: the
            // requests ask for 100, 100 and 50, and the loop stops when the remaining total
            // reaches zero. Any batch shorter than a full round-trip also ends the loop, because
            // it is taken to mean no more records remain.
            int totalRecordsToRetrieve = count ?? Int32.MaxValue;
            var lastReturnedId = id;
            int processedRecords;
            do
            {
                XDocument requestContent = CreateRequestContent(deviceId, startDate, endDate, lastReturnedId, Math.Min(totalRecordsToRetrieve, _recordsPerRoundtrip), modifiedSince);

                processedRecords = 0;
                foreach (var dto in GetBatch(requestContent.ToString()))
                {
                    yield return dto;
                    // The last yielded Id becomes the cursor for the next request, so each page
                    // continues from where the previous one ended.
                    lastReturnedId = dto.Id;
                    processedRecords++;
                }

                totalRecordsToRetrieve -= processedRecords;
            } while (processedRecords == _recordsPerRoundtrip && totalRecordsToRetrieve > 0);
        }

        private IEnumerable<DefectReport> GetBatch(string requestContent)
        {
            HttpWebRequest wr = CreateHttpWebRequest();
            WriteRequestContentToRequestStream(wr, requestContent);
            DataSet ds;
            // When no DataSet is obtained nothing is yielded, which leaves processedRecords at
            // zero and ends the paging loop.
            if (TryGetDataSet(wr, out ds))
            {
                var version = GetResponseVersion(ds);
                var actionTags = new List<Tuple<int, int>>();
                // Table 1 is read in full before any report is yielded, so every report can look
                // up its action tags.
                using (var reader = ds.Tables[1].CreateDataReader())
                {
                    while (reader.Read())
                    {
                        actionTags.Add(CreateActionTag(reader, version));
                    }
                }

                using (var reader = ds.Tables[0].CreateDataReader())
                {
                    while (reader.Read())
                    {
                        yield return CreateDTO(reader, version, actionTags.ToLookup(p => p.Item1, p => p.Item2));
                    }
                }
            }
        }

        /// <summary>
        /// GetBatch calls the overload that takes the action tag lookup instead, and this override
        /// throws if it is reached.
        /// </summary>
        protected override DefectReport CreateDTO(DataTableReader reader, int version)
        {
            throw new NotSupportedException();
        }

        private Tuple<int, int> CreateActionTag(DataTableReader reader, int version)
        {
            var defectReportId = reader.GetInt32(defectreport_ordinal);
            var actionTagId = reader.GetInt32(actionid_ordinal);
            return new Tuple<int, int>(defectReportId, actionTagId);
        }

        private DefectReport CreateDTO(DataTableReader reader, int version, ILookup<int, int> actionTags)
        {
            var dto = new DefectReport();
            var id = reader.GetInt32(id_ordinal);
            dto.Id = id;
            dto.DeviceId = reader.GetNullableInt32(srcid_ordinal);
            dto.PredefinedDefectId = reader.GetInt32(defectid_ordinal);
            dto.ReportedById = reader.GetNullableInt32(reportedby_ordinal);
            // Missing text columns become empty strings rather than null, while the nullable date
            // and id columns stay null.
            dto.AssignedTo = reader.GetNullableString(assignedto_ordinal) ?? String.Empty;
            dto.UtcRepairDueDate = reader.GetNullableUtcDateTime(scheduledrepairdate_ordinal);
            dto.Notes = reader.GetNullableString(notes_ordinal) ?? String.Empty;
            dto.ReporterNotes = reader.GetNullableString(reporternotes_ordinal) ?? String.Empty;
            dto.WorkOrder = reader.GetNullableString(workorder_ordinal) ?? String.Empty;
            dto.UtcStart = reader.GetNullableUtcDateTime(startdate_ordinal);
            dto.UtcEnd = reader.GetNullableUtcDateTime(enddate_ordinal);
            dto.UtcExpiry = reader.GetUtcDateTime(expirydate_ordinal);
            dto.Status = (DefectReportStatus)reader.GetByte(status_ordinal);
            dto.UtcLastModified = reader.GetUtcDateTime(modifieddate_ordinal);
            dto.UtcCreated = reader.GetUtcDateTime(createddate_ordinal);
            // A lookup returns an empty sequence for an unknown key, so a report with no rows in
            // table 1 gets an empty array.
            dto.ActionTagIds = actionTags[id].ToArray();

            return dto;
        }
    }
}
