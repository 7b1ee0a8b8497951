/*
 * Converts activity-mapping rules between the entity, the data-access DTO and the protocol-buffer
 * Rule message, in both directions for each. Every method copies the one activity reference
 * itself, then hands the object it just built to DeviceRuleTranslator for the fields shared by all
 * device rules.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using DataAccess = valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    public static class ActivityMapRuleTranslator
    {
        public static ActivityMapRule ToEntity(DataAccess.ActivityMapRule dto, MasterData masterData)
        {
            // A null ActivityId leaves Activity null and skips the master-data lookup; otherwise
            // the id is widened to long for GetOrNewEntity.
            var ent = new ActivityMapRule
            {
                Activity = dto.ActivityId == null ? null : masterData.Activities.GetOrNewEntity((long)dto.ActivityId),
            };

            DeviceRuleTranslator.ToEntity(dto, masterData, ent);
            return ent;
        }

        public static DataAccess.ActivityMapRule ToDTO(ActivityMapRule ent)
        {
            var dto = new DataAccess.ActivityMapRule
            {
                ActivityId = ent.Activity == null ? (int?)null : (int)ent.Activity.Id
            };

            DeviceRuleTranslator.ToDTO(ent, dto);
            return dto;
        }

        public static ProtocolBuffers.Rule ToBuf(ActivityMapRule ent)
        {
            var result = new ProtocolBuffers.Rule
            {
                ActivityId = ent.Activity == null ? (int?)null : (int)ent.Activity.Id,
            };

            // 7 is the rule-type constant this translator passes to the shared ToBuf; each other
            // translator passes its own.
            DeviceRuleTranslator.ToBuf(ent, 7, result);
            return result;
        }

        public static ActivityMapRule ToEntity(ProtocolBuffers.Rule buf, MasterData masterData)
        {
            var ent = new ActivityMapRule
            {
                Activity = buf.ActivityId == null ? null : masterData.Activities.GetOrNewEntity((long)buf.ActivityId),
            };

            DeviceRuleTranslator.ToEntity(buf, masterData, ent);
            return ent;
        }
    }
}
