/*
 * Converts time-in-geofence rules among the entity, the DTO and the protocol-buffer Rule. The only
 * field of its own is the geofence, which is sent as an int id and resolved on the way in through
 * masterData.Geofences. Everything else goes through DeviceRuleTranslator.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using DataAccess = valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    public static class TimeInGeofenceRuleTranslator
    {
        public static TimeInGeofenceRule ToEntity(DataAccess.TimeInGeofenceRule dto, MasterData masterData)
        {
            var ent = new TimeInGeofenceRule
            {
                Geofence = dto.GeofenceId == null ? null : masterData.Geofences.GetOrNewEntity((long)dto.GeofenceId),
            };

            DeviceRuleTranslator.ToEntity(dto, masterData, ent);
            return ent;
        }

        public static DataAccess.TimeInGeofenceRule ToDTO(TimeInGeofenceRule ent)
        {
            var dto = new DataAccess.TimeInGeofenceRule
            {
                GeofenceId = ent.Geofence == null ? (int?)null : (int)ent.Geofence.Id
            };

            DeviceRuleTranslator.ToDTO(ent, dto);
            return dto;
        }

        public static ProtocolBuffers.Rule ToBuf(TimeInGeofenceRule ent)
        {
            var result = new ProtocolBuffers.Rule
            {
                GeofenceId = ent.Geofence == null ? (int?)null : (int)ent.Geofence.Id,
            };

            // 12 is the rule-type constant this translator gives the shared ToBuf.
            DeviceRuleTranslator.ToBuf(ent, 12, result);
            return result;
        }

        public static TimeInGeofenceRule ToEntity(ProtocolBuffers.Rule buf, MasterData masterData)
        {
            var ent = new TimeInGeofenceRule
            {
                Geofence = buf.GeofenceId == null ? null : masterData.Geofences.GetOrNewEntity((long)buf.GeofenceId),
            };

            DeviceRuleTranslator.ToEntity(buf, masterData, ent);
            return ent;
        }
    }
}
