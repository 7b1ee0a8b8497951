/*
 * Maps each row of a service meter history response to a ServiceMeterReading by fixed column
 * position. The set of columns read depends on the response version: reading type from version 2,
 * enabled and modified from version 3.
 */
using System;
using System.Data;

namespace valtaZo.PAMS.DataAccess.Ic
{
    internal sealed class ServiceMeterHistoryProcedure : ProcedureBase<ServiceMeterReading>
    {
        #region Ordinals
        /// <summary>
        /// Version 1 responses end at created, so later ordinals must only be read under the
        /// version checks below.
        /// </summary>
        private const int id_ordinal = 0;
        private const int deviceid_ordinal = 1;
        private const int datetime_ordinal = 2;
        private const int meterid_ordinal = 3;
        private const int value_ordinal = 4;
        private const int created_ordinal = 5;

        private const int readingtype_ordinal = 6;

        private const int enabled_ordinal = 7;
        private const int modified_ordinal = 8;
        #endregion

        public ServiceMeterHistoryProcedure(SessionToken token) : base(token, "ServiceMeterHistory", token.ServiceMeterReadingBatchSize) { }


        protected override ServiceMeterReading CreateDTO(DataTableReader reader, int version)
        {

            var reading = new ServiceMeterReading
            {
                Id = reader.GetInt64(id_ordinal),
                DeviceId = reader.GetInt32(deviceid_ordinal),
                UtcTimestamp = reader.GetUtcDateTime(datetime_ordinal),
                MeterId = (ServiceMeterId)reader.GetInt32(meterid_ordinal),
                EngineOperatingTime = TimeSpan.FromSeconds(reader.GetInt64(value_ordinal)),
                UtcCreated = reader.GetUtcDateTime(created_ordinal)
            };

            if (version >= 2)
            {
                reading.ReadingType = (ServiceMeterReadingType)reader.GetByte(readingtype_ordinal);
            }

            // Below version 3, Enabled and UtcLastModified keep their defaults.
            if (version >= 3)
            {
                reading.Enabled = reader.GetBoolean(enabled_ordinal);
                reading.UtcLastModified = reader.GetNullableUtcDateTime(modified_ordinal);
            }

            return reading;
        }
    }

}
