/*
 * Converts required-version records between the data-access DTO, the entity and the
 * protocol-buffer message. A record may point at a device type, a device, both or neither. These
 * references travel as nullable ids in the DTO and as 0 in the message. Readers resolve them from
 * MasterData.DeviceTypes and MasterData.Devices. Shared list fields go through
 * ListEntityBaseTranslator on the DTO side.
 */
using System;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using Google.Protobuf.WellKnownTypes;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    public static class RequiredVersionTranslator
    {
        /// <summary>
        /// Each reference is resolved only when its id has a value. List fields are copied
        /// afterwards, ending with the IsChanged reset.
        /// </summary>
        public static RequiredVersion ToEntity(valtaZo.PAMS.DataAccess.RequiredVersion dto, MasterData masterData)
        {
            var entity = new RequiredVersion
            {
                DeviceType = dto.DeviceTypeId.HasValue ? masterData.DeviceTypes.GetOrNewEntity(dto.DeviceTypeId.Value) : null,
                Device = dto.DeviceId.HasValue ? masterData.Devices.GetOrNewEntity(dto.DeviceId.Value) : null,
                Severity = dto.Severity,
                Platform = dto.Platform
            };

            ListEntityBaseTranslator.ToEntity(dto, entity);
            return entity;
        }

        /// <summary>
        /// An extension method. A null reference yields a null id through the int? cast.
        /// </summary>
        public static valtaZo.PAMS.DataAccess.RequiredVersion ToDTO(this RequiredVersion ent)
        {
            var dto = new valtaZo.PAMS.DataAccess.RequiredVersion
            {
                DeviceTypeId = (int?)(ent.DeviceType?.Id),
                DeviceId     = (int?)(ent.Device?.Id),
                Platform     = ent.Platform,
                Severity     = ent.Severity
            };

            ListEntityBaseTranslator.ToDTO(ent, dto);
            return dto;
        }

        /// <summary>
        /// Missing references become 0, which ToEntity below reads back as null through its &gt; 0
        /// tests. Name and Code fall back to empty.
        /// </summary>
        public static ProtocolBuffers.RequiredVersion ToBuf(RequiredVersion ent)
        {
            var buf = new ProtocolBuffers.RequiredVersion
            {
                Id              = ent.Id          ,
                UtcLastModified = Timestamp.FromDateTime(ent.UtcLastModified),
                IsEnabled       = ent.IsEnabled   ,
                Name            = ent.Name        ?? String.Empty,
                Code            = ent.Code        ?? String.Empty,
                DeviceTypeId    = (int) (ent.DeviceType?.Id  ?? 0),
                DeviceId        = (int) (ent.Device?.Id      ?? 0),
                Platform        = ent.Platform,
                Severity        = ent.Severity
            };
            return buf;
        }

        /// <summary>
        /// An id of 0 or below leaves the reference null.
        /// </summary>
        public static RequiredVersion ToEntity(ProtocolBuffers.RequiredVersion buf, MasterData masterData)
        {
            var entity = new RequiredVersion
            {
                Id              = buf.Id,
                UtcLastModified = buf.UtcLastModified.ToDateTime(),
                IsEnabled       = buf.IsEnabled,
                Name            = buf.Name,
                Code            = buf.Code,
                DeviceType      = buf.DeviceTypeId > 0 ? masterData.DeviceTypes.GetOrNewEntity(buf.DeviceTypeId) : null,
                Device          = buf.DeviceId > 0     ? masterData.Devices.GetOrNewEntity(buf.DeviceId)         : null,
                Severity        = buf.Severity,
                Platform        = buf.Platform,
                IsChanged       = false
            };
            return entity;
        }
    }
}
