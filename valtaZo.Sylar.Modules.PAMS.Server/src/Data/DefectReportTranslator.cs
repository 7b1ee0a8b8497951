/*
 * Converts defect reports between three forms: the data-access DTO, the entity, and the protocol
 * buffer. The DTO reader resolves the device, defect, reporter and actions through the shared
 * MasterData lookups. ToBuf writes a reduced set of fields, turning null references into id 0 and
 * null dates into unset timestamps through ToTimestamp. The buffer reader reverses ToBuf and
 * treats ids of 0 or less as no reference, so the buffer round trip drops the reporter, reporter
 * notes, creation time and actions.
 */
using System;
using System.Linq;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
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
            // Unlike the device and reporter, the defect id has no greater-than-zero check: a null
            // id passes null to GetOrNewOrDefault, otherwise its value is passed as a long.
            ent.Defect = masterData.VehicleDefects.GetOrNewOrDefault(dto.PredefinedDefectId != null ? dto.PredefinedDefectId.GetValueOrDefault() : (long?)null);
            // An id of 0 or less gives no operator, the same rule used for the device.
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
            // A missing last-modified time is replaced by DataEntityBase.UtcMinValue.
            ent.UtcLastModified = dto.UtcLastModified ?? DataEntityBase.UtcMinValue;
            ent.UtcCreated = dto.UtcCreated;

            // ...and finally, actions.
            ent.Actions = dto.ActionTagIds.Select(id => masterData.DefectReportActions.GetOrNewOrDefault((long)id)).ToArray();

            return ent;
        }
        /// <summary>
        /// Serializes a defect report into its protocol buffer representation (the cache keeps no reporter, reporter notes, creation time or actions).
        /// </summary>
        public static ProtocolBuffers.DefectReport ToBuf(DefectReport ent)
        {
            // The entity's UtcEnd is written as UtcRepairedByDate and UtcStart as
            // UtcStatusUpdatedDate. The buffer reader maps these the same way. A null reference
            // becomes id 0, which that reader turns back into null. Null strings become empty
            // strings.
            return new ProtocolBuffers.DefectReport
            {
                Id = ent.Id,
                DeviceId = (int)(ent.Device?.Id ?? 0),
                VehicleDefectId = (int)(ent.Defect?.Id ?? 0),
                Status = (int)ent.Status,
                UtcRepairedByDate = ToTimestamp(ent.UtcEnd),
                UtcRepairETADate = ToTimestamp(ent.UtcRepairDueDate),
                UtcLastModifiedDate = ToTimestamp(ent.UtcLastModified),
                UtcExpiryDate = ToTimestamp(ent.UtcExpiry),
                UtcStatusUpdatedDate = ToTimestamp(ent.UtcStart),
                AssignedTo = ent.AssignedTo ?? string.Empty,
                WorkOrder = ent.WorkOrder ?? string.Empty,
                Notes = ent.Notes ?? string.Empty
            };
        }

        /// <summary>
        /// Deserializes a protocol buffer instance into an entity.
        /// </summary>
        public static DefectReport ToEntity(ProtocolBuffers.DefectReport buf, MasterData masterData)
        {
            // Mirrors ToBuf field for field. An absent nullable timestamp becomes a null date.
            var ent = new DefectReport
            {
                Id = buf.Id,
                Device = buf.DeviceId > 0 ? masterData.Devices.GetOrNewEntity(buf.DeviceId) : null,
                Defect = buf.VehicleDefectId > 0 ? masterData.VehicleDefects.GetOrNewEntity(buf.VehicleDefectId) : null,
                Status = (DefectReportStatus)buf.Status,
                UtcEnd = buf.UtcRepairedByDate?.ToDateTime(),
                UtcRepairDueDate = buf.UtcRepairETADate?.ToDateTime(),
                UtcStart = buf.UtcStatusUpdatedDate?.ToDateTime(),
                AssignedTo = buf.AssignedTo,
                WorkOrder = buf.WorkOrder,
                Notes = buf.Notes
            };
            // Last-modified and expiry are assigned only when present. Otherwise the entity keeps
            // the values its initializer gives.
            if (buf.UtcLastModifiedDate != null)
                ent.UtcLastModified = buf.UtcLastModifiedDate.ToDateTime();
            if (buf.UtcExpiryDate != null)
                ent.UtcExpiry = buf.UtcExpiryDate.ToDateTime();
            return ent;
        }

        /// <summary>
        /// A null date stays null, so the optional buffer field is left unset.
        /// Timestamp.FromDateTime requires a DateTime whose Kind is Utc and throws otherwise.
        /// </summary>
        private static Google.Protobuf.WellKnownTypes.Timestamp ToTimestamp(DateTime? utc)
        {
            return utc.HasValue ? Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(utc.Value) : null;
        }
    }
}
