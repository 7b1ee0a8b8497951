/*
 * Converts device types between the DTO, the entity and the protocol buffer message. Only Type is
 * specific to this class. The DTO paths delegate the common list fields to
 * ListEntityBaseTranslator, while the message paths copy them directly.
 */
using System;

using Google.Protobuf.WellKnownTypes;
using DataAccess = valtaZo.PAMS.DataAccess;


namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    /// <summary>
    /// Static class for converting between dto, entity and procol buffer entities
    /// </summary>
    public static class DeviceTypeTranslator
    {
        public static DeviceType ToEntity(DataAccess.DeviceType dto)
        {
            DeviceType ent = new DeviceType
            {
                Type = dto.Type,
            };

            ListEntityBaseTranslator.ToEntity(dto, ent);

            return ent;
        }

        public static DataAccess.DeviceType ToDTO(DeviceType ent)
        {
            DataAccess.DeviceType dto = new DataAccess.DeviceType
            {
                Type = ent.Type,
            };

            ListEntityBaseTranslator.ToDTO(ent, dto);

            return dto;
        }

        public static ProtocolBuffers.DeviceType ToBuf(DeviceType ent)
        {
            // Null name and code are sent as empty strings, since protobuf string fields cannot
            // hold null.
            return new ProtocolBuffers.DeviceType
            {
                Id = ent.Id,
                UtcLastModified = Timestamp.FromDateTime(ent.UtcLastModified),
                IsEnabled = ent.IsEnabled,
                Name = ent.Name ?? string.Empty,
                Code = ent.Code ?? string.Empty,
                Type = ent.Type,
            };
        }

        public static DeviceType ToEntity(ProtocolBuffers.DeviceType buf)
        {
            // IsChanged is listed last, so it is set after the other properties and the entity is
            // returned marked unchanged.
            return new DeviceType
            {
                Id = buf.Id,
                UtcLastModified = buf.UtcLastModified.ToDateTime(),
                IsEnabled = buf.IsEnabled,
                Name = buf.Name,
                Code = buf.Code,
                Type = buf.Type,
                IsChanged = false,
            };
        }
    }
}
