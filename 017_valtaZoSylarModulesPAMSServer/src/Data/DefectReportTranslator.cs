using System;
using System.Linq;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure.Utils;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using DataAccess = valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    /// <summary>
    /// Provides methods to translate defect reports.
    /// </summary>
    public static class DefectReportTranslator
    {      
        /// <summary>
        /// Deserializes a Data Transfer Object (DTO) instance into an entity.
        /// </summary>
        /// <param name="dto">The DefectReport instance.</param>
        /// <returns>The DefectReport entity instance.</returns>
        public static DefectReport ToEntity(DataAccess.DefectReport dto, MasterData masterData)
        {
            var ent = new DefectReport { Id = dto.Id };

            // First the references...
            ent.Device = (dto.DeviceId.HasValue && dto.DeviceId.Value > 0) ?
                masterData.Devices.GetOrNewEntity(dto.DeviceId.Value) : null;
            ent.Defect = masterData.VehicleDefects.GetOrNewOrDefault(dto.PredefinedDefectId != null ? dto.PredefinedDefectId.GetValueOrDefault() : (long?)null);
            ent.ReportedBy = (dto.ReportedById.HasValue && dto.ReportedById.Value > 0) ?
                masterData.Operators.GetOrNewEntity(dto.ReportedById.Value) : null;

            // ...and the primitives...
            ent.AssignedTo = dto.AssignedTo;
            ent.UtcRepairDueDate = dto.UtcRepairDueDate;
            ent.Notes = dto.Notes;
            ent.ReporterNotes = dto.ReporterNotes;
            ent.WorkOrder = dto.WorkOrder;
            ent.UtcStart = dto.UtcStart;
            ent.UtcEnd = dto.UtcEnd;
            ent.UtcExpiry = dto.UtcExpiry;
            ent.Status = dto.Status;
            ent.UtcLastModified = dto.UtcLastModified ?? DataEntityBase.UtcMinValue;
            ent.UtcCreated = dto.UtcCreated;

            // ...and finally, actions.
            ent.Actions = dto.ActionTagIds.Select(id => masterData.DefectReportActions.GetOrNewOrDefault((long)id)).ToArray();

            return ent;
        }
    }
}
