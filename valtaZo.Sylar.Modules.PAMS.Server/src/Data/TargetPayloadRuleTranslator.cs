/*
 * Converts target-payload rules, which hold a material reference with tonnage and BCM targets,
 * among the entity, the DTO and the protocol-buffer Rule. The DTO has named fields for both
 * targets. The message reuses its generic slots: Value1 holds TargetPayloadTons and Value2 holds
 * TargetPayloadBcm, and ToEntity from a message reads them back in that order. Every method ends
 * by passing the common device-rule fields through DeviceRuleTranslator.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using DataAccess = valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    public static class TargetPayloadRuleTranslator
    {
        public static TargetPayloadRule ToEntity(DataAccess.TargetPayloadRule dto, MasterData masterData)
        {
            var ent = new TargetPayloadRule
            {
                Material = dto.MaterialId == null ? null : masterData.Materials.GetOrNewEntity((long)dto.MaterialId),
                TargetPayloadTons = dto.TargetPayloadTons,
                TargetPayloadBcm = dto.TargetPayloadBcm,
            };

            DeviceRuleTranslator.ToEntity(dto, masterData, ent);
            return ent;
        }

        public static DataAccess.TargetPayloadRule ToDTO(TargetPayloadRule ent)
        {
            var dto = new DataAccess.TargetPayloadRule
            {
                MaterialId = ent.Material == null ? (int?)null : (int)ent.Material.Id,
                TargetPayloadTons = ent.TargetPayloadTons,
                TargetPayloadBcm = ent.TargetPayloadBcm,
            };

            DeviceRuleTranslator.ToDTO(ent, dto);
            return dto;
        }

        public static ProtocolBuffers.Rule ToBuf(TargetPayloadRule ent)
        {
            var result = new ProtocolBuffers.Rule
            {
                MaterialId = ent.Material == null ? (int?)null : (int)ent.Material.Id,
                Value1 = ent.TargetPayloadTons,
                Value2 = ent.TargetPayloadBcm,
            };

            // 9 is the rule-type constant passed to the shared ToBuf for this kind.
            DeviceRuleTranslator.ToBuf(ent, 9, result);
            return result;
        }

        public static TargetPayloadRule ToEntity(ProtocolBuffers.Rule buf, MasterData masterData)
        {
            var ent = new TargetPayloadRule
            {
                Material = buf.MaterialId == null ? null : masterData.Materials.GetOrNewEntity((long)buf.MaterialId),
                TargetPayloadTons = buf.Value1,
                TargetPayloadBcm = buf.Value2,
            };

            DeviceRuleTranslator.ToEntity(buf, masterData, ent);
            return ent;
        }
    }
}
