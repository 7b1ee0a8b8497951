/*
 * Maps each row of an operator text history response to a TextMessage by fixed column position.
 * The base class, named OperatorTxtHistory, sends the request and reads the response; the expiry
 * date is read only from responses newer than version 1.
 */
using System.Data;

namespace valtaZo.PAMS.DataAccess.Ic
{
    internal sealed class OperatorTxtHistoryProcedure : ProcedureBase<TextMessage>
    {
        #region Ordinals
        /// <summary>
        /// Positions are fixed, not looked up by name, so the response columns must arrive in
        /// exactly this order.
        /// </summary>
        private const int id_ordinal = 0;
        private const int srcid_ordinal = 1;
        private const int dstid_ordinal = 2;
        private const int message_ordinal = 3;
        private const int status_ordinal = 4;
        private const int modified_ordinal = 5;
        private const int created_ordinal = 6;
        private const int sentdate_ordinal = 7;
        private const int delivered_ordinal = 8;
        private const int readdate_ordinal = 9;
        private const int expirydate_ordinal = 10;
        #endregion

        public OperatorTxtHistoryProcedure(SessionToken token) : base(token, "OperatorTxtHistory", token.BatchSize) { }

        protected override TextMessage CreateDTO(DataTableReader reader, int version)
        {
            TextMessage textMessage = new TextMessage();

            textMessage.Id = reader.GetInt32(id_ordinal);
            textMessage.SourceDeviceId = reader.GetNullableInt32(srcid_ordinal);
            textMessage.DestinationDeviceId = reader.GetNullableInt32(dstid_ordinal);
            textMessage.Message = reader.GetString(message_ordinal);
            textMessage.Status = (TextMessageStatus)reader.GetByte(status_ordinal);
            textMessage.UtcLastModified = reader.GetUtcDateTime(modified_ordinal);
            textMessage.Created = reader.GetUtcDateTime(created_ordinal);
            textMessage.UtcSentDate = reader.GetNullableUtcDateTime(sentdate_ordinal);
            textMessage.UtcDeliveredDate = reader.GetNullableUtcDateTime(delivered_ordinal);
            textMessage.UtcReadDate = reader.GetNullableUtcDateTime(readdate_ordinal);
            // Version 1 responses carry no expiry column, so UtcExpiryDate keeps its default
            // there. Newer versions give null when the column is DBNull.
            if (version > 1)
            {
                textMessage.UtcExpiryDate = !reader.IsDBNull(expirydate_ordinal) ? reader.GetUtcDateTime(expirydate_ordinal) : new System.DateTime?();
            }

            return textMessage;
        }
    }
}
