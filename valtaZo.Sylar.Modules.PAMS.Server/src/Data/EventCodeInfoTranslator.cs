/*
 * Turns event code descriptions from the DTO into entities and moves them to and from the protocol
 * buffer message. The DTO path delegates the common list fields to ListEntityBaseTranslator, while
 * the message paths copy Id, timestamp, name and code directly.
 */
using valtaZo.Sylar.Common;

using Google.Protobuf.WellKnownTypes;
using DataAccess = valtaZo.PAMS.DataAccess;


namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    /// <summary>
    /// Static class for converting between dto, entity and procol buffer entities
    /// </summary>
    public static class EventCodeInfoTranslator
    {
        public static EventCodeInfo ToEntity(DataAccess.EventCodeInfo dto)
        {
            EventCodeInfo ent = new EventCodeInfo
            {
                VendorId = dto.VendorId,
                EventCode = dto.EventCode,
                Severity = dto.Severity,
                EventType = dto.EventType,
                FMI = dto.Fmi,
                MID = dto.Mid,
            };

            ListEntityBaseTranslator.ToEntity(dto, ent);

            return ent;
        }

        public static ProtocolBuffers.EventCodeInfo ToBuf(EventCodeInfo ent)
        {
            // EventType goes out as its integer value. Null name and code become empty strings
            // because protobuf string fields reject null.
            return new ProtocolBuffers.EventCodeInfo
            {
                Id = ent.Id,
                UtcLastModified = Timestamp.FromDateTime(ent.UtcLastModified),
                IsEnabled = ent.IsEnabled,
                Name = ent.Name ?? string.Empty,
                Code = ent.Code ?? string.Empty,
                VendorId = ent.VendorId,
                EventCode = ent.EventCode,
                Severity = ent.Severity,
                EventType = (int)ent.EventType,
                Fmi = ent.FMI,
                Mid = ent.MID,
            };
        }

        public static EventCodeInfo ToEntity(ProtocolBuffers.EventCodeInfo buf)
        {
            // Severity is narrowed to a byte, EventType is cast back from its integer and FMI
            // becomes a nullable byte. IsChanged is set after all other properties, so the entity
            // comes back marked unchanged.
            return new EventCodeInfo
            {
                Id = buf.Id,
                UtcLastModified = buf.UtcLastModified.ToDateTime(),
                IsEnabled = buf.IsEnabled,
                Name = buf.Name,
                Code = buf.Code,
                VendorId = buf.VendorId,
                EventCode = buf.EventCode,
                Severity = (byte)buf.Severity,
                EventType = (DataAccess.EventType)buf.EventType,
                FMI = (byte?)buf.Fmi,
                MID = buf.Mid,
                IsChanged = false,
            };
        }
    }
}
