/*
 * Converts delay-code mapping rules among the entity, the DTO and the protocol-buffer Rule. Each
 * method copies only the delay-code reference, as an id on the way out and through
 * masterData.DelayCodes on the way in. Everything else is left to DeviceRuleTranslator.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using DataAccess = valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    public static class DelayCodeMapRuleTranslator
    {
        public static DelayCodeMapRule ToEntity(DataAccess.DelayCodeMapRule dto, MasterData masterData)
        {
            var ent = new DelayCodeMapRule
            {
                DelayCode = dto.DelayCodeId == null ? null : masterData.DelayCodes.GetOrNewEntity((long)dto.DelayCodeId),
            };

            DeviceRuleTranslator.ToEntity(dto, masterData, ent);
            return ent;
        }

        public static DataAccess.DelayCodeMapRule ToDTO(DelayCodeMapRule ent)
        {
            var dto = new DataAccess.DelayCodeMapRule
            {
                DelayCodeId = ent.DelayCode == null ? (int?)null : (int)ent.DelayCode.Id
            };

            DeviceRuleTranslator.ToDTO(ent, dto);
            return dto;
        }

        public static ProtocolBuffers.Rule ToBuf(DelayCodeMapRule ent)
        {
            var result = new ProtocolBuffers.Rule
            {
                DelayCodeId = ent.DelayCode == null ? (int?)null : (int)ent.DelayCode.Id,
            };

            // 8 is the rule-type constant passed to the shared ToBuf for this rule kind.
            DeviceRuleTranslator.ToBuf(ent, 8, result);
            return result;
        }

        public static DelayCodeMapRule ToEntity(ProtocolBuffers.Rule buf, MasterData masterData)
        {
            var ent = new DelayCodeMapRule
            {
                DelayCode = buf.DelayCodeId == null ? null : masterData.DelayCodes.GetOrNewEntity((long)buf.DelayCodeId),
            };

            DeviceRuleTranslator.ToEntity(buf, masterData, ent);
            return ent;
        }
    }
}
