/*
 * Converts predefined operator messages between the data-access PredefinedTextMessage DTO, the
 * PredefinedOperatorMessage entity and the protocol-buffer PredefinedTextMessage. Only the shared
 * list-entity fields are carried. The DTO side delegates them to ListEntityBaseTranslator, while
 * the message side copies them directly.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using Google.Protobuf.WellKnownTypes;
using valtaZo.Sylar.Modules.PAMS.Server;
using DTO = valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    public static class PredefinedOperatorMessageTranslator
    {
        public static PredefinedOperatorMessage ToEntity(DTO.PredefinedTextMessage dto)
        {
            PredefinedOperatorMessage ent = new PredefinedOperatorMessage();
            ListEntityBaseTranslator.ToEntity(dto, ent);
            return ent;
        }

        public static DTO.PredefinedTextMessage ToDTO(PredefinedOperatorMessage ent)
        {
            DTO.PredefinedTextMessage dto = new DTO.PredefinedTextMessage();
            ListEntityBaseTranslator.ToDTO(ent, dto);
            return dto;
        }

        public static ProtocolBuffers.PredefinedTextMessage ToBuf(PredefinedOperatorMessage ent)
        {
            // Null Name and Code become empty strings because protobuf string fields reject null.
            // UtcLastModified must be of Utc kind for Timestamp.FromDateTime.
            return new ProtocolBuffers.PredefinedTextMessage()
            {
                Id = ent.Id,
                UtcLastModified = Timestamp.FromDateTime(ent.UtcLastModified),
                IsEnabled = ent.IsEnabled,
                Name = ent.Name ?? string.Empty,
                Code = ent.Code ?? string.Empty
            };
        }

        public static PredefinedOperatorMessage ToEntity(ProtocolBuffers.PredefinedTextMessage buf)
        {
            // UtcLastModified must be set in the message, since ToDateTime is called on it without
            // a check. IsChanged is cleared so the new entity starts out marked as unchanged.
            return new PredefinedOperatorMessage()
            {
                Id = buf.Id,
                UtcLastModified = buf.UtcLastModified.ToDateTime(),
                IsEnabled = buf.IsEnabled,
                Name = buf.Name,
                Code = buf.Code,
                IsChanged = false
            };
        }
    }
}
