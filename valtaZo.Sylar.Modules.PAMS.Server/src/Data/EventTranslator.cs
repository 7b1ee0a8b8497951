/*
 * Converts device events between the PamsEvent DTO, the Event entity and the protocol buffer
 * message. Both inbound paths first resolve the event code description and let CreateEvent pick
 * the entity class. For two proximity event codes that class is a subclass whose fields are
 * unpacked from the event's numeric value; the remaining fields are then copied onto it. Devices
 * and event codes are resolved through the shared MasterData. The DTO written back carries only
 * the id and the acknowledgement state.
 */
using System;

using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using Google.Protobuf.WellKnownTypes;


namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    /// <summary>
    /// Static class for converting between dto, entity and procol buffer entities
    /// </summary>
    public static class EventTranslator
    {
        /// <summary>
        /// Event codes that, together with the Proximiti category, make CreateEvent build a
        /// proximity incident subclass instead of a plain Event.
        /// </summary>
        private const uint VALTAZO_EVENT_PROXIMITI_GPS_INCIDENT = 10501;
        private const uint VALTAZO_EVENT_PROXIMITI_RADAR_INCIDENT = 10502;


        public static Event ToEntity(PamsEvent dto, MasterData masterData)
        {
            // A null EventCodeId becomes 0, which GetEventCodeInfo maps to the shared "Unknown"
            // placeholder.
            EventCodeInfo eventCodeInfo = GetEventCodeInfo(dto.EventCodeId ?? 0, masterData);
            Event ent = CreateEvent(eventCodeInfo, dto.Value, masterData);
            ent.Id = dto.Id;
            ent.Device = masterData.Devices.GetOrNewEntity(dto.DeviceId);
            ent.Severity = dto.Severity;
            ent.IsActive = dto.IsActive;
            ent.UtcStart = dto.UtcStartTime;
            // An active event has no end yet, so any end time in the DTO is dropped.
            ent.UtcEnd = (dto.IsActive) ? (DateTime?)null : dto.UtcEndTime;
            ent.Value = dto.Value;
            ent.VendorId = dto.VendorId;
            ent.UtcLastModified = dto.UtcLastModified ?? DataEntityBase.UtcMinValue;
            ent.UtcAcknowledgedDate = dto.UtcAcknowledged;
            if (dto.StartPosition != null)
            {
                ent.StartPosition = GpsPositionTranslator.ToEntity(dto.StartPosition, masterData);
            }
            if (dto.EndPosition != null)
            {
                ent.EndPosition = GpsPositionTranslator.ToEntity(dto.EndPosition, masterData);
            }
            return ent;
        }

        public static PamsEvent ToDTO(Event ent)
        {
            // Only the id, narrowed to int, and the acknowledgement flag are written back.
            PamsEvent dto = new PamsEvent
            {
                Id = (int)ent.Id,
                IsAcknowledged = ent.IsAcknowledged,
            };
            return dto;
        }

        public static ProtocolBuffers.Event ToBuf(Event ent)
        {
            // ent.Device is dereferenced here, so every event passed in must have a device. A
            // missing event code description is sent as code 0 and id 0.
            ProtocolBuffers.Event buf = new ProtocolBuffers.Event
            {
                Id = ent.Id,
                DeviceId = (int)ent.Device.Id,
                VendorId = ent.VendorId,
                Severity = ent.Severity,
                IsActive = ent.IsActive,
                Value = ent.Value,
                UtcLastModifiedDate = Timestamp.FromDateTime(ent.UtcLastModified),
                EventCode = ent.EventCodeInfo != null ? ent.EventCodeInfo.EventCode : 0,
                EventCodeId = ent.EventCodeInfo != null ? (int)ent.EventCodeInfo.Id : 0,
            };
            // Positions and times are set only when present and are otherwise left unset in the
            // message, so the null checks in ToEntity can tell an absent value from a real one.
            if (ent.StartPosition != null)
            {
                buf.StartPosition = GpsPositionTranslator.ToBuf(ent.StartPosition);
            }
            if (ent.EndPosition != null)
            {
                buf.EndPosition = GpsPositionTranslator.ToBuf(ent.EndPosition);
            }
            if (ent.UtcStart != null)
            {
                buf.UtcStartTime = Timestamp.FromDateTime((DateTime)ent.UtcStart);
            }
            if (ent.UtcEnd != null)
            {
                buf.UtcEndTime = Timestamp.FromDateTime((DateTime)ent.UtcEnd);
            }
            if (ent.UtcAcknowledgedDate != null)
            {
                buf.UtcAcknowledgedDate = Timestamp.FromDateTime((DateTime)ent.UtcAcknowledgedDate);
            }
            return buf;
        }

        public static Event ToEntity(ProtocolBuffers.Event buf, MasterData masterData)
        {
            EventCodeInfo eventCodeInfo = GetEventCodeInfo(buf.EventCodeId, masterData);
            Event ent = CreateEvent(eventCodeInfo, buf.Value, masterData);
            ent.Id = buf.Id;
            ent.Device = masterData.Devices.GetOrNewEntity(buf.DeviceId);
            ent.VendorId = buf.VendorId;
            ent.Severity = (byte)buf.Severity;
            ent.IsActive = buf.IsActive;
            ent.Value = buf.Value;
            ent.UtcLastModified = buf.UtcLastModifiedDate.ToDateTime();
            if (buf.StartPosition != null)
            {
                ent.StartPosition = GpsPositionTranslator.ToEntity(buf.StartPosition, masterData);
            }
            if (buf.EndPosition != null)
            {
                ent.EndPosition = GpsPositionTranslator.ToEntity(buf.EndPosition, masterData);
            }
            // Each optional timestamp is read only when the message carries it; an absent one
            // leaves the entity property at its default.
            if (buf.UtcStartTime != null)
            {
                ent.UtcStart = buf.UtcStartTime.ToDateTime();
            }
            if (buf.UtcEndTime != null)
            {
                ent.UtcEnd = buf.UtcEndTime.ToDateTime();
            }
            if (buf.UtcAcknowledgedDate != null)
            {
                ent.UtcAcknowledgedDate = buf.UtcAcknowledgedDate.ToDateTime();
            }
            return ent;
        }

        private static Event CreateEvent(EventCodeInfo eventCodeInfo, double? value, MasterData masterData)
        {
            Event ret;
            // Check for special cases
            if ((eventCodeInfo.Category == EventCategory.Proximiti) && (eventCodeInfo.EventCode == VALTAZO_EVENT_PROXIMITI_GPS_INCIDENT))
            {
                // The value packs a device id and a distance as id * 100 + distance. For 4237.5,
                // the cast gives 4237 and the division gives 42, so remote device 42 is looked up
                // and the distance is 4237.5 - 4200 = 37.5. A null value gives 0, no remote device
                // and no distance.
                long remoteDeviceId = (long)(value ?? 0.0) / 100L;
                Device remoteDevice = (remoteDeviceId > 0) ? masterData.Devices.GetOrNewEntity(remoteDeviceId) : null;
                // A distance of 0 or less, as for an exact multiple of 100, is stored as null.
                double distance = (value ?? 0.0) - (remoteDeviceId * 100);
                ret = new ProximitiGpsIncident
                {
                    RemoteDevice = remoteDevice,
                    Distance = (distance > 0.0) ? distance : (double?)null
                };
            }
            else if ((eventCodeInfo.Category == EventCategory.Proximiti) && (eventCodeInfo.EventCode == VALTAZO_EVENT_PROXIMITI_RADAR_INCIDENT))
            {
                // The radar incident unpacks the value the same way, but keeps the quotient as
                // RadarId even when it is 0.
                int radarId = (int)(value ?? 0.0) / 100;
                double distance = (value ?? 0.0) - (radarId * 100);
                ret = new ProximitiRadarIncident
                {
                    RadarId = radarId,
                    Distance = (distance > 0.0) ? distance : (double?)null
                };
            }
            else
            {
                ret = new Event();
            }
            ret.EventCodeInfo = eventCodeInfo;

            return ret;
        }

        private static EventCodeInfo GetEventCodeInfo(long eventCodeId, MasterData masterData)
        {
            // Ids of 0 or below all share one placeholder description under key 0. The factory
            // passed to GetOrNew builds it with the name "Unknown" and zero code, severity and
            // vendor.
            if (eventCodeId > 0)
            {
                return masterData.EventCodeInfos.GetOrNewEntity(eventCodeId);
            }
            else
            {
                return masterData.EventCodeInfos.GetOrNew(0L, (id) => new EventCodeInfo {
                        Id = 0,
                        EventCode = 0,
                        Name = "Unknown",
                        Severity = 0,
                        VendorId = 0
                    });
            }
        }
    }
}
