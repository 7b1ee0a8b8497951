/*
 * Converts comms-monitoring rules, which carry a geofence and an active period, among the entity,
 * the DTO and the protocol-buffer Rule. The DTO keeps the period as a TimeSpan, while the message
 * holds whole seconds. Every conversion ends by passing the object to DeviceRuleTranslator for the
 * common device-rule fields.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using System;
using DataAccess = valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    public static class CommsMonitoringRuleTranslator
    {
        public static CommsMonitoringRule ToEntity(DataAccess.CommsMonitoringRule dto, MasterData masterData)
        {
            var ent = new CommsMonitoringRule
            {
                Geofence = dto.GeofenceId == null ? null : masterData.Geofences.GetOrNewEntity((long)dto.GeofenceId),
                ActivePeriod = dto.ActivePeriod,
            };

            DeviceRuleTranslator.ToEntity(dto, masterData, ent);
            return ent;
        }

        public static DataAccess.CommsMonitoringRule ToDTO(CommsMonitoringRule ent)
        {
            var dto = new DataAccess.CommsMonitoringRule
            {
                GeofenceId = ent.Geofence == null ? (int?)null : (int)ent.Geofence.Id,
                ActivePeriod = ent.ActivePeriod,
            };

            DeviceRuleTranslator.ToDTO(ent, dto);
            return dto;
        }

        public static ProtocolBuffers.Rule ToBuf(CommsMonitoringRule ent)
        {
            var result = new ProtocolBuffers.Rule
            {
                GeofenceId = ent.Geofence == null ? (int?)null : (int)ent.Geofence.Id,
                ActivePeriod = ToSeconds(ent.ActivePeriod),
            };

            // 5 is the rule-type constant this translator gives the shared ToBuf.
            DeviceRuleTranslator.ToBuf(ent, 5, result);
            return result;
        }

        /// <summary>
        /// The cast truncates toward zero, so 2.9 seconds is sent as 2; a null period stays null
        /// instead of becoming zero.
        /// </summary>
        private static int? ToSeconds(TimeSpan? timeSpan)
        {
            return timeSpan == null ? (int?)null : (int)timeSpan.Value.TotalSeconds;
        }

        public static CommsMonitoringRule ToEntity(ProtocolBuffers.Rule buf, MasterData masterData)
        {
            var ent = new CommsMonitoringRule
            {
                Geofence = buf.GeofenceId == null ? null : masterData.Geofences.GetOrNewEntity((long)buf.GeofenceId),
                ActivePeriod = ToTimeSpan(buf.ActivePeriod),
            };

            DeviceRuleTranslator.ToEntity(buf, masterData, ent);
            return ent;
        }

        private static TimeSpan? ToTimeSpan(int? seconds)
        {
            // The cast unwraps the nullable after the null check, so 30 yields a 30-second
            // TimeSpan.
            return seconds == null ? (TimeSpan?)null : TimeSpan.FromSeconds((int)seconds);
        }
    }
}
