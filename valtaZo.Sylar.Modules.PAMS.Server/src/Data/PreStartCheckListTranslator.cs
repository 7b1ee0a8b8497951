/*
 * Converts a pre-start check list between the domain entity, the PAMS data-access object and the
 * protocol-buffer message, with one method for each direction of each format. Child checks cross
 * the boundary as ids. Going out, the entity's PreStartChecks become their Id values. Coming in,
 * each id is resolved back to an entity through MasterData.PreStartChecks.GetOrNewEntity, so the
 * caller's MasterData decides which check instances the list shares. The data-access path leaves
 * the fields common to list entities to ListEntityBaseTranslator, while the protocol-buffer path
 * copies Id, timestamps, name and code itself.
 */
using System;
using System.Linq;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using Google.Protobuf.WellKnownTypes;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    public static class PreStartCheckListTranslator
    {
        public static PreStartCheckList ToEntity(valtaZo.PAMS.DataAccess.PreStartCheckList dto, MasterData masterData)
        {
            var entity = new PreStartCheckList
            {
                PassMessage               = dto.PassMessage,
                LowSeverityFailureMessage = dto.LowSeverityFailureMessage,
                HighSeverityFailureMessage = dto.HighSeverityFailureMessage,
                UrgentSeverityFailureMessage = dto.UrgentSeverityFailureMessage,
                DefectPolicy              = dto.DefectPolicy
            };
            // Each entry is looked up, or created, in MasterData and appended, so the entity keeps
            // the DTO's order and any duplicates.
            foreach (var item in dto.PreStartChecks)
            {
                var prestart = masterData.PreStartChecks.GetOrNewEntity(item);
                entity.PreStartChecks.Add(prestart);
            }
            // The common list-entity fields are filled by the shared helper after the checks are
            // attached.
            ListEntityBaseTranslator.ToEntity(dto, entity);
            return entity;
        }

        public static valtaZo.PAMS.DataAccess.PreStartCheckList ToDTO(this PreStartCheckList ent)
        {
            var dto = new valtaZo.PAMS.DataAccess.PreStartCheckList
            {
                PassMessage               = ent.PassMessage,
                LowSeverityFailureMessage = ent.LowSeverityFailureMessage,
                HighSeverityFailureMessage = ent.HighSeverityFailureMessage,
                UrgentSeverityFailureMessage = ent.UrgentSeverityFailureMessage,
                DefectPolicy              = ent.DefectPolicy,
                PreStartChecks            = ent.PreStartChecks.Select(item => item.Id).ToArray()
            };
            ListEntityBaseTranslator.ToDTO(ent, dto);
            return dto;
        }

        /// <summary>
        /// Protobuf string fields reject null, so each nullable string falls back to String.Empty.
        /// Timestamp.FromDateTime throws unless UtcLastModified has DateTimeKind.Utc.
        /// </summary>
        public static ProtocolBuffers.PreStartCheckList ToBuf(PreStartCheckList ent)
        {
            var buf = new ProtocolBuffers.PreStartCheckList()
            {
                Id = ent.Id,
                UtcLastModified = Timestamp.FromDateTime(ent.UtcLastModified),
                IsEnabled = ent.IsEnabled,
                Name = ent.Name ?? String.Empty,
                Code = ent.Code ?? String.Empty,
                PassMessage = ent.PassMessage ?? String.Empty,
                LowSeverityFailureMessage = ent.LowSeverityFailureMessage ?? String.Empty,
                HighSeverityFailureMessage = ent.HighSeverityFailureMessage ?? String.Empty,
                UrgentSeverityFailureMessage = ent.UrgentSeverityFailureMessage ?? String.Empty,
                DefectPolicy = ent.DefectPolicy
            };
            foreach(var item in ent.PreStartChecks)
            {
                // The cast narrows each Id to int for the message's repeated field, so ids are
                // expected to lie within Int32 range here.
                buf.PreStartCheckIds.Add((int) item.Id);
            }
            return buf;
        }

        /// <summary>
        /// Protobuf strings are never null, so an empty message field arrives as an empty string
        /// rather than null. Timestamp.ToDateTime yields a DateTime of kind Utc.
        /// </summary>
        public static PreStartCheckList ToEntity(ProtocolBuffers.PreStartCheckList buf, MasterData masterData)
        {
            var entity = new PreStartCheckList
            {
                Id = buf.Id,
                UtcLastModified = buf.UtcLastModified.ToDateTime(),
                IsEnabled = buf.IsEnabled,
                Name = buf.Name,
                Code = buf.Code,
                PassMessage = buf.PassMessage,
                LowSeverityFailureMessage = buf.LowSeverityFailureMessage,
                HighSeverityFailureMessage = buf.HighSeverityFailureMessage,
                UrgentSeverityFailureMessage = buf.UrgentSeverityFailureMessage,
                DefectPolicy = buf.DefectPolicy
            };
            foreach (var item in buf.PreStartCheckIds)
            {
                var prestart = masterData.PreStartChecks.GetOrNewEntity(item);
                entity.PreStartChecks.Add(prestart);
            }
            // Cleared last, after every property and list assignment above, so a freshly decoded
            // entity starts out as unchanged.
            entity.IsChanged = false;
            return entity;
        }
    }
}
