/*
 * Fetches pre-start check results page by page, each page through one HTTP request to
 * "PreStartResultHistory" sized by the token's batch size. In each response, table 0 holds result
 * rows and table 1 holds their detail rows. GetBatch reads all details first, then attaches them
 * to each result by ResultId. GetEntities moves a cursor from one batch to the next and stops on a
 * short batch or once the requested count is reached. The single-argument CreateDTO throws,
 * because results cannot be built without the detail lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valtaZo.PAMS.DataAccess.Ic
{
	internal sealed class PreStartResultHistoryProcedure
		: ProcedureBase<PreStartResult>
	{
		private const int id_ordinal = 0;
		private const int deviceid_ordinal = 1;
		private const int checklistid_ordinal = 2;
		private const int operatorid_ordinal = 3;
		private const int startdate_ordinal = 4;
		private const int enddate_ordinal = 5;
		private const int result_ordinal = 6;
		private const int created_ordinal = 7;
		private const int details_id_ordinal = 0;
		private const int details_resultid_ordinal = 1;
		private const int details_checkid_ordinal = 2;
		private const int details_datetime_ordinal = 3;
		private const int details_result_ordinal = 4;
		private const int details_notes_ordinal = 5;

		public PreStartResultHistoryProcedure(SessionToken token)
			: base(token, "PreStartResultHistory", token.BatchSize)
		{
		}

		/// <summary>
		/// This is a lazy iterator, so no request is sent until enumeration starts. A given id is
		/// passed as id - 1 on the first request, and after that the cursor is the Id of the last
		/// row yielded.
		/// </summary>
		internal IEnumerable<PreStartResult> GetEntities(int? deviceId,
														DateTime? startDate, DateTime? endDate,
														long? id, int? count,
														DateTime? modifiedSince)
		{
			// `reset` counts the records still wanted, and a null count means effectively
			// unlimited.
			var reset = count ?? int.MaxValue;
			var nextId = id.HasValue ? id - 1 : null;
			int previous;

			do
			{
				// Each request asks for min(remaining, _recordsPerRoundtrip). With count 250 and
				// 100 per round trip, the requests ask for 100, 100 and then 50, after which
				// `reset` is 0.
				var requestContent = CreateRequestContent(deviceId,
														startDate, endDate,
														nextId, Math.Min(reset, _recordsPerRoundtrip),
														modifiedSince);

				previous = 0;
				foreach (var result in GetBatch(requestContent.ToString()))
				{
					nextId = result.Id;
					++previous;
					yield return result;
				}

				// The loop repeats only while a batch came back full and records are still wanted.
				// If the last real batch happens to be exactly full, one extra request is made and
				// it returns nothing.
				reset -= previous;
			}
			while ((previous == _recordsPerRoundtrip) && (reset > 0));
		}

		private IEnumerable<PreStartResult> GetBatch(string requestContent)
		{
			var request = CreateHttpWebRequest();

			WriteRequestContentToRequestStream(request, requestContent);

			System.Data.DataSet result;

			// When TryGetDataSet fails, nothing is yielded, so `previous` stays 0 and GetEntities
			// stops.
			if (TryGetDataSet(request, out result))
			{
				var version = GetResponseVersion(result);
				var details = new List<PreStartResultDetail>();

				// All detail rows are loaded before any result is yielded, so each result can find
				// its details whatever their row order.
				using (var reader = result.Tables[1].CreateDataReader())
					while (reader.Read())
						details.Add(CreateDetailsDTO(reader, version));

				using (var reader = result.Tables[0].CreateDataReader())
					while (reader.Read())
						yield return CreateDTO(reader, version, details.ToLookup(p => p.ResultId));
			}
		}

		/// <summary>
		/// Sealed and throwing, so the base path cannot build a result without details; the
		/// three-argument overload below does the real mapping.
		/// </summary>
		protected sealed override PreStartResult CreateDTO(System.Data.DataTableReader reader, int version)
		{
			throw new NotSupportedException();
		}

		private PreStartResultDetail CreateDetailsDTO(System.Data.DataTableReader reader, int version)
		{
			return new PreStartResultDetail
			{
				Id = reader.GetInt32(details_id_ordinal),
				ResultId = reader.GetInt32(details_resultid_ordinal),
				CheckId = reader.GetInt32(details_checkid_ordinal),
				UtcDateTime = reader.GetUtcDateTime(details_datetime_ordinal),
				Result = (PreStartResultDetailResult)reader.GetByte(details_result_ordinal),
				Notes = reader.GetNullableString(details_notes_ordinal) ?? string.Empty,
			};
		}

		private PreStartResult CreateDTO(System.Data.DataTableReader reader, int version, ILookup<long, PreStartResultDetail> details)
		{
			var result = new PreStartResult();

			result.Id = reader.GetInt32(id_ordinal);
			result.DeviceId = reader.GetInt32(deviceid_ordinal);
			result.CheckListId = reader.GetNullableInt32(checklistid_ordinal);
			result.OperatorId = reader.GetNullableInt32(operatorid_ordinal);
			result.UtcStartTime = reader.GetUtcDateTime(startdate_ordinal);
			result.UtcEndTime = reader.GetUtcDateTime(enddate_ordinal);
			result.Result = (PreStartResultResult)reader.GetInt32(result_ordinal);
			result.UtcCreated = reader.GetUtcDateTime(created_ordinal);

			// Indexing an ILookup with a missing key gives an empty sequence, so a result with no
			// detail rows just gets no details added. The int Id widens to the long key.
			result.Details.AddRange(details[result.Id]);

			return result;
		}
	}
}
