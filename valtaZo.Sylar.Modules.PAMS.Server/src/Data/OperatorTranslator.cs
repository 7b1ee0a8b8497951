/*
 * Converts operators between the PamsOperator DTO, the Operator entity and the protocol buffer
 * message. Operators carry only the common list fields, which the DTO paths hand to
 * ListEntityBaseTranslator and the message paths copy one by one.
 */
using Google.Protobuf.WellKnownTypes;
using DataAccess = valtaZo.PAMS.DataAccess;


namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    /// <summary>
    /// Static class for converting between dto, entity and procol buffer entities
    /// </summary>
    public static class OperatorTranslator
    {
        public static Operator ToEntity(DataAccess.PamsOperator dto)
        {
            Operator ent = new Operator();

            ListEntityBaseTranslator.ToEntity(dto, ent);

            return ent;
        }

        public static DataAccess.PamsOperator ToDTO(Operator ent)
        {
            DataAccess.PamsOperator dto = new DataAccess.PamsOperator();

            ListEntityBaseTranslator.ToDTO(ent, dto);

            return dto;
        }

        public static ProtocolBuffers.Operator ToBuf(Operator ent)
        {
            // Null name and code become empty strings, and UtcLastModified must have kind Utc for
            // Timestamp.FromDateTime.
            return new ProtocolBuffers.Operator
            {
                Id = ent.Id,
                UtcLastModified = Timestamp.FromDateTime(ent.UtcLastModified),
                IsEnabled = ent.IsEnabled,
                Name = ent.Name ?? string.Empty,
                Code = ent.Code ?? string.Empty,
            };
        }

        public static Operator ToEntity(ProtocolBuffers.Operator buf)
        {
            // IsChanged is set after the other properties, so the entity comes back marked
            // unchanged.
            return new Operator
            {
                Id = buf.Id,
                UtcLastModified = buf.UtcLastModified.ToDateTime(),
                IsEnabled = buf.IsEnabled,
                Name = buf.Name,
                Code = buf.Code,
                IsChanged = false,
            };
        }
    }
}
