/*
 * Converts pre-start checks between the data-access DTO, the entity and the protocol-buffer
 * message. The optional vehicle defect is resolved through
 * MasterData.VehicleDefects.GetOrNewOrDefault in both reading directions. The DTO paths set
 * Description, Severity, Subsystem and the defect, then hand the shared list fields to
 * ListEntityBaseTranslator.
 */
using System;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using Google.Protobuf.WellKnownTypes;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    public static class PreStartCheckTranslator
    {
        public static PreStartCheck ToEntity(valtaZo.PAMS.DataAccess.PreStartCheck dto, MasterData masterData)
        {
            var entity = new PreStartCheck
            {
                Description = dto.Description,
                Severity = dto.Severity,
                Subsystem = dto.Subsystem
            };

            // The DTO's nullable DefectId is passed as is. This happens before
            // ListEntityBaseTranslator.ToEntity, so its closing IsChanged reset follows it.
            entity.Defect = masterData.VehicleDefects.GetOrNewOrDefault(dto.DefectId);

            ListEntityBaseTranslator.ToEntity(dto, entity);

            return entity;
        }

        /// <summary>
        /// An extension method, so it can be called as check.ToDTO(). A missing Defect becomes a
        /// null DefectId.
        /// </summary>
        public static valtaZo.PAMS.DataAccess.PreStartCheck ToDTO(this PreStartCheck ent)
        {
            var dto = new valtaZo.PAMS.DataAccess.PreStartCheck
            {
                Description = ent.Description,
                Severity = ent.Severity,
                Subsystem = ent.Subsystem
            };

            if (ent.Defect != null)
                dto.DefectId = (int)ent.Defect.Id;
            else
                dto.DefectId = null;

            ListEntityBaseTranslator.ToDTO(ent, dto);

            return dto;
        }

        public static ProtocolBuffers.PreStartCheck ToBuf(PreStartCheck ent)
        {
            // Description falls back to empty, but Subsystem is copied without a fallback.
            // DefectId stays null when there is no defect.
            var buf = new ProtocolBuffers.PreStartCheck()
            {
                Id = ent.Id,
                UtcLastModified = Timestamp.FromDateTime(ent.UtcLastModified),
                IsEnabled = ent.IsEnabled,
                Name = ent.Name ?? String.Empty,
                Code = ent.Code ?? String.Empty,
                Description = ent.Description ?? String.Empty,
                Severity = ent.Severity,
                SubSystem = ent.Subsystem,
                DefectId = ent.Defect?.Id
            };


            return buf;
        }

        /// <summary>
        /// Severity is narrowed to byte. IsChanged is cleared only after Defect is assigned outside
        /// the initializer.
        /// </summary>
        public static PreStartCheck ToEntity(ProtocolBuffers.PreStartCheck buf, MasterData masterData)
        {
            var entity = new PreStartCheck
            {
                Id = buf.Id,
                UtcLastModified = buf.UtcLastModified.ToDateTime(),
                IsEnabled = buf.IsEnabled,
                Name = buf.Name,
                Code = buf.Code,
                Description = buf.Description,
                Severity = (byte)buf.Severity,
                Subsystem = buf.SubSystem
            };
            entity.Defect = masterData.VehicleDefects.GetOrNewOrDefault(buf.DefectId);

            entity.IsChanged = false;
            return entity;
        }
    }
}
