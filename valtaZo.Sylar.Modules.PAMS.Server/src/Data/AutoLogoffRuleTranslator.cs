/*
 * Converts auto-logoff rules among the entity, the DTO and the protocol-buffer Rule. The DTO
 * conversions copy fields one to one. The message packs them: periods become whole seconds, the
 * geofence inversion becomes the 16 bit of InvertFlags, and the rule type becomes the 1 or 2 bit
 * of RuleFlags. ToEntity from a message reverses each step, and every method ends by passing the
 * object to DeviceRuleTranslator for the common device-rule fields.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using System;
using DataAccess = valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    public static class AutoLogoffRuleTranslator
    {
        public static AutoLogoffRule ToEntity(DataAccess.AutoLogoffRule dto, MasterData masterData)
        {
            var ent = new AutoLogoffRule
            {
                Geofence = dto.GeofenceId == null ? null : masterData.Geofences.GetOrNewEntity((long)dto.GeofenceId),
                InvertGeofence = dto.InvertGeofence,
                ActivePeriod = dto.ActivePeriod,
                InactivePeriod = dto.InactivePeriod,
                Type = dto.Type,
            };

            DeviceRuleTranslator.ToEntity(dto, masterData, ent);
            return ent;
        }

        public static DataAccess.AutoLogoffRule ToDTO(AutoLogoffRule ent)
        {
            var dto = new DataAccess.AutoLogoffRule
            {
                GeofenceId = ent.Geofence == null ? (int?)null : (int)ent.Geofence.Id,
                InvertGeofence = ent.InvertGeofence,
                ActivePeriod = ent.ActivePeriod,
                InactivePeriod = ent.InactivePeriod,
                Type = ent.Type,
            };

            DeviceRuleTranslator.ToDTO(ent, dto);
            return dto;
        }

        public static ProtocolBuffers.Rule ToBuf(AutoLogoffRule ent)
        {
            var result = new ProtocolBuffers.Rule
            {
                GeofenceId = ent.Geofence == null ? (int?)null : (int)ent.Geofence.Id,
                ActivePeriod = ToSeconds(ent.ActivePeriod),
                InactivePeriod = ToSeconds(ent.InactivePeriod),
                InvertFlags = 0,
            };

            if (ent.InvertGeofence)
                result.InvertFlags |= 16ul;
            // A type other than Conventional or Trolley sets neither bit, so ToEntity from the
            // message leaves Type at the new entity's default.
            if (ent.Type == AutoLogoffRuleType.Conventional)
                result.RuleFlags |= 1u;
            else if (ent.Type == AutoLogoffRuleType.Trolley)
                result.RuleFlags |= 2u;

            DeviceRuleTranslator.ToBuf(ent, 11, result);
            return result;
        }

        /// <summary>
        /// The cast drops the fractional part, so 90.7 seconds is sent as 90, and a round trip
        /// through the message loses sub-second precision.
        /// </summary>
        private static int? ToSeconds(TimeSpan? timeSpan)
        {
            return timeSpan == null ? (int?)null : (int)timeSpan.Value.TotalSeconds;
        }

        public static AutoLogoffRule ToEntity(ProtocolBuffers.Rule buf, MasterData masterData)
        {
            var ent = new AutoLogoffRule
            {
                Geofence = buf.GeofenceId == null ? null : masterData.Geofences.GetOrNewEntity((long)buf.GeofenceId),
                ActivePeriod = ToTimeSpan(buf.ActivePeriod),
                InactivePeriod = ToTimeSpan(buf.InactivePeriod),
                InvertGeofence = (buf.InvertFlags & 16ul) != 0ul,
            };

            // If both bits are set, Conventional wins because it is tested first.
            if ((buf.RuleFlags & 1u) != 0u)
                ent.Type = AutoLogoffRuleType.Conventional;
            else if ((buf.RuleFlags & 2u) != 0u)
                ent.Type = AutoLogoffRuleType.Trolley;

            DeviceRuleTranslator.ToEntity(buf, masterData, ent);
            return ent;
        }

        /// <summary>
        /// Null stays null, and 90 becomes a TimeSpan of one and a half minutes.
        /// </summary>
        private static TimeSpan? ToTimeSpan(int? seconds)
        {
            return seconds == null ? (TimeSpan?)null : TimeSpan.FromSeconds((int)seconds.Value);
        }
    }
}
