/*
 * Converts pre-start checklist rules between the data-access DTO, the server entity and the
 * PreStartCheckRule protocol-buffer message. Device, device type and the two checklists are stored
 * as nullable ids and resolved with GetOrNewOrDefault on the matching MasterData collection. The
 * DTO conversions delegate the shared list-entity fields to ListEntityBaseTranslator, whereas the
 * protocol-buffer conversions copy those fields inline. A field added to the shared set therefore
 * has to be handled in both places.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using Google.Protobuf.WellKnownTypes;
using valtaZo.Sylar.Modules.PAMS.Server;
using DTO = valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    public static class PreStartCheckListRuleTranslator
    {
        public static PreStartCheckListRule ToEntity(DTO.PreStartCheckListRule dto, MasterData masterData)
        {
            // ShortPreStartCheckListId on the DTO and message maps to AlternativePreStartCheckList
            // on the entity. Both checklist references come from the same PreStartCheckLists
            // collection.
            PreStartCheckListRule ent = new PreStartCheckListRule()
            {
                Device = masterData.Devices.GetOrNewOrDefault(dto.DeviceId),
                DeviceType = masterData.DeviceTypes.GetOrNewOrDefault(dto.DeviceTypeId),
                PreStartCheckList = masterData.PreStartCheckLists.GetOrNewOrDefault(dto.PreStartCheckListId),
                AlternativePreStartCheckList = masterData.PreStartCheckLists.GetOrNewOrDefault(dto.ShortPreStartCheckListId),
                Policy = dto.Policy,
                AllowSkip = dto.AllowSkip,
                AllowNotRequired = dto.AllowNotRequired
            };

            ListEntityBaseTranslator.ToEntity(dto, ent);
            return ent;
        }

        public static DTO.PreStartCheckListRule ToDTO(PreStartCheckListRule ent)
        {
            DTO.PreStartCheckListRule dto = new DTO.PreStartCheckListRule()
            {
                DeviceId = (int?)ent.Device?.Id,
                DeviceTypeId = (int?)ent.DeviceType?.Id,
                PreStartCheckListId = (int?)ent.PreStartCheckList?.Id,
                ShortPreStartCheckListId = (int?)ent.AlternativePreStartCheckList?.Id,
                Policy = ent.Policy,
                AllowSkip = ent.AllowSkip,
                AllowNotRequired = ent.AllowNotRequired
            };

            ListEntityBaseTranslator.ToDTO(ent, dto);
            return dto;
        }

        public static PreStartCheckRule ToBuf(PreStartCheckListRule ent)
        {
            // Timestamp.FromDateTime accepts only a DateTime of Utc kind, so UtcLastModified must
            // already be UTC or the conversion throws. Protobuf string fields cannot hold null, so
            // null Name and Code are sent as empty strings and come back as empty strings, not
            // null.
            return new PreStartCheckRule()
            {
                Id = ent.Id,
                UtcLastModified = Timestamp.FromDateTime(ent.UtcLastModified),
                IsEnabled = ent.IsEnabled,
                Name = ent.Name ?? string.Empty,
                Code = ent.Code ?? string.Empty,

                DeviceId = ent.Device?.Id,
                DeviceTypeId = ent.DeviceType?.Id,
                PreStartCheckListId = ent.PreStartCheckList?.Id,
                ShortPreStartCheckListId = ent.AlternativePreStartCheckList?.Id,
                Policy = ent.Policy,
                AllowSkip=ent.AllowSkip,
                AllowNotRequired = ent.AllowNotRequired
            };
        }

        public static PreStartCheckListRule ToEntity(PreStartCheckRule buf, MasterData masterData)
        {
            // The message's UtcLastModified must be present, because ToDateTime is called on it
            // directly. IsChanged is set false so the decoded entity starts out marked as
            // unmodified.
            return new PreStartCheckListRule()
            {
                Id = buf.Id,
                UtcLastModified = buf.UtcLastModified.ToDateTime(),
                IsEnabled = buf.IsEnabled,
                Name = buf.Name,
                Code = buf.Code,

                Device = masterData.Devices.GetOrNewOrDefault(buf.DeviceId),
                DeviceType = masterData.DeviceTypes.GetOrNewOrDefault(buf.DeviceTypeId),
                PreStartCheckList = masterData.PreStartCheckLists.GetOrNewOrDefault(buf.PreStartCheckListId),
                AlternativePreStartCheckList = masterData.PreStartCheckLists.GetOrNewOrDefault(buf.ShortPreStartCheckListId),
                Policy = buf.Policy,
                AllowSkip = buf.AllowSkip,
                AllowNotRequired = buf.AllowNotRequired,

                IsChanged = false
            };
        }
    }
}
