/*
 * Converts speed-limit rules among the entity, the DTO and the protocol-buffer Rule. In the
 * message, the limit and the two severity triggers go into the generic Value1 to Value3 slots, and
 * the loaded-only flag goes into the 1 bit of RuleFlags. ToEntity from a message reads them back
 * from the same places. DeviceRuleTranslator handles the shared device-rule fields last in every
 * method.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using System;
using DataAccess = valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    public static class SpeedLimitRuleTranslator
    {
        public static SpeedLimitRule ToEntity(DataAccess.SpeedLimitRule dto, MasterData masterData)
        {
            var ent = new SpeedLimitRule
            {
                Geofence = dto.GeofenceId == null ? null : masterData.Geofences.GetOrNewEntity((long)dto.GeofenceId),
                SpeedLimit = dto.SpeedLimit,
                HighSeverityTrigger = dto.HighSeverityTrigger,
                UrgentSeverityTrigger = dto.UrgentSeverityTrigger,
                LoadedVehicleOnly = dto.LoadedVehicleOnly,
            };

            DeviceRuleTranslator.ToEntity(dto, masterData, ent);
            return ent;
        }

        public static DataAccess.SpeedLimitRule ToDTO(SpeedLimitRule ent)
        {
            var dto = new DataAccess.SpeedLimitRule
            {
                GeofenceId = ent.Geofence == null ? (int?)null : (int)ent.Geofence.Id,
                SpeedLimit = ent.SpeedLimit,
                HighSeverityTrigger = ent.HighSeverityTrigger,
                UrgentSeverityTrigger = ent.UrgentSeverityTrigger,
                UnTrigger = ent.SpeedLimit,
                ActivePeriod = TimeSpan.FromSeconds(2),
                InactivePeriod = TimeSpan.Zero,
                LoadedVehicleOnly = ent.LoadedVehicleOnly,
            };

            DeviceRuleTranslator.ToDTO(ent, dto);
            return dto;
        }

        public static ProtocolBuffers.Rule ToBuf(SpeedLimitRule ent)
        {
            var result = new ProtocolBuffers.Rule
            {
                GeofenceId = ent.Geofence == null ? (int?)null : (int)ent.Geofence.Id,
                Value1 = ent.SpeedLimit,
                Value2 = ent.HighSeverityTrigger,
                Value3 = ent.UrgentSeverityTrigger,
            };

            // RuleFlags is only ORed here, so a false LoadedVehicleOnly leaves the 1 bit clear.
            if (ent.LoadedVehicleOnly)
                result.RuleFlags |= 1u;

            // 3 is this rule kind's constant for the shared ToBuf.
            DeviceRuleTranslator.ToBuf(ent, 3, result);
            return result;
        }

        public static SpeedLimitRule ToEntity(ProtocolBuffers.Rule buf, MasterData masterData)
        {
            var ent = new SpeedLimitRule
            {
                Geofence = buf.GeofenceId == null ? null : masterData.Geofences.GetOrNewEntity((long)buf.GeofenceId),
                SpeedLimit = buf.Value1,
                HighSeverityTrigger = buf.Value2,
                UrgentSeverityTrigger = buf.Value3,
                LoadedVehicleOnly = (buf.RuleFlags & 1u) != 0u,
            };

            DeviceRuleTranslator.ToEntity(buf, masterData, ent);
            return ent;
        }
    }
}
