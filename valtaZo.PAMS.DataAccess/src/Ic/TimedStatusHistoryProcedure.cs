using System;
using System.Data;

namespace valtaZo.PAMS.DataAccess.Ic
{
	/// <summary>
	/// Represents a stored procedure that fetches timed status records from PEGWeb database.
	/// </summary>
	internal sealed class TimedStatusHistoryProcedure : ProcedureBase<TimedStatus>
	{
		private const int id_ordinal = 0;
		private const int deviceid_ordinal = 1;
		private const int statustypeid_ordinal = 2;
		private const int itemid_ordinal = 3;
		private const int startdate_ordinal = 4;
		private const int enddata_ordinal = 5;
		private const int modified_ordinal = 6;
		private const int active_ordinal = 7;
		private const int enabled_ordinal = 8;

		public TimedStatusHistoryProcedure(SessionToken token) : base(token, "TimedStatusHistory", token.TimedStatusBatchSize)
		{
		}

		/// <summary>
		/// Creates a DTO from the current row of the specified reader.
		/// </summary>
		/// <remarks>The caller is expected to call DataTableReader.Read().</remarks>
		protected override TimedStatus CreateDTO(DataTableReader reader, int version)
		{
			TimedStatus dto = new TimedStatus();

			dto.Id = reader.GetInt32(id_ordinal);
			dto.DeviceId = reader.GetInt32(deviceid_ordinal);
			dto.StatusType = (TimedStatusType)reader.GetInt32(statustypeid_ordinal);
			dto.ItemId = (int)reader.GetInt32(itemid_ordinal);

			dto.UtcStartTime = (DateTime)reader.GetUtcDateTime(startdate_ordinal);
			dto.UtcEndTime = reader.GetNullableUtcDateTime(enddata_ordinal) ?? DataEntityBase.UtcMinValue;
			dto.UtcLastModified = reader.GetNullableUtcDateTime(modified_ordinal);

			if (version >= 2)
				dto.IsActive = reader.GetBoolean(active_ordinal);

			if (version >= 3)
				dto.IsEnabled = reader.GetBoolean(enabled_ordinal);
			else
				dto.IsEnabled = true;

			return dto;
		}
	}
}
