/*
 * Maps position records between the data-access GnssPosition DTO, the GpsPosition entity and the
 * protocol-buffer GnssPosition message. Each method builds its target in one object initializer
 * and copies the measurement fields one to one. Device and geofence references are turned into
 * ids, or back into entities taken from MasterData. A missing geofence is a null id in the DTO but
 * 0 in the message. A missing device is 0 in both the DTO and the message.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using Google.Protobuf.WellKnownTypes;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    public static class GpsPositionTranslator
    {
        /// <summary>
        /// Device is resolved for every record, with no check for a missing id. Geofence is
        /// resolved only when the nullable GeofenceId has a value. The DTO's UtcTimestamp feeds the
        /// entity's UtcDate.
        /// </summary>
        public static GpsPosition ToEntity(valtaZo.PAMS.DataAccess.GnssPosition dto, MasterData masterData)
        {
            var entity = new GpsPosition
            {
                Id                  = dto.Id                                 ,
                Device              = masterData.Devices.GetOrNewEntity(dto.DeviceId),
                Latitude            = dto.Latitude                           ,
                Longitude           = dto.Longitude                          ,
                Altitude            = dto.Altitude                           ,
                Speed               = dto.Speed                              ,
                Track               = dto.Track                              ,
                UtcDate             = dto.UtcTimestamp                       ,
                Heading             = dto.Heading                            ,
                SatellitesVisible   = dto.SatellitesVisible                  ,
                SatellitesUsed      = dto.SatellitesUsed                     ,
                FixType             = dto.FixType                            ,
                UtcCreated          = dto.UtcCreated                         ,
                Geofence            = dto.GeofenceId == null ? null: masterData.Geofences.GetOrNewEntity(dto.GeofenceId.Value),
                HorizontalError     = dto.HorizontalError,
                VerticalError       = dto.VerticalError,
                LockType            = dto.LockType
            };
            return entity;
        }

        /// <summary>
        /// A null Device becomes DeviceId 0, while a null Geofence becomes a null GeofenceId. Both
        /// entity ids are cast to int.
        /// </summary>
        public static valtaZo.PAMS.DataAccess.GnssPosition ToDto(GpsPosition ent)
        {
            var dto = new valtaZo.PAMS.DataAccess.GnssPosition
            {
                Id                  = ent.Id                                 ,
                DeviceId            = ent.Device != null ? (int)ent.Device.Id : 0,
                Latitude            = ent.Latitude                           ,
                Longitude           = ent.Longitude                          ,
                Altitude            = ent.Altitude                           ,
                Speed               = ent.Speed                              ,
                Track               = ent.Track                              ,
                UtcTimestamp        = ent.UtcDate                            ,
                Heading             = ent.Heading                            ,
                SatellitesVisible   = ent.SatellitesVisible                  ,
                SatellitesUsed      = ent.SatellitesUsed                     ,
                FixType             = ent.FixType                            ,
                UtcCreated          = ent.UtcCreated                         ,
                GeofenceId          = (int?)ent.Geofence?.Id                 ,
                HorizontalError     = ent.HorizontalError                    ,
                VerticalError       = ent.VerticalError                      ,
                LockType            = ent.LockType
            };
            return dto;
        }

        /// <summary>
        /// Timestamp.FromDateTime throws unless the DateTime's Kind is Utc, so UtcDate and
        /// UtcCreated must carry that kind. A missing device or geofence becomes 0, and the message
        /// ToEntity reads a geofence id of 0 back as none.
        /// </summary>
        public static ProtocolBuffers.GnssPosition ToBuf(GpsPosition ent)
        {
            var buf = new ProtocolBuffers.GnssPosition
            {
                Id                  = ent.Id,
                DeviceId            = ent.Device != null ? (int)ent.Device.Id : 0,
                Latitude            = ent.Latitude,
                Longitude           = ent.Longitude,
                Altitude            = ent.Altitude,
                Speed               = ent.Speed,
                Track               = ent.Track,
                UtcTimestamp        = Timestamp.FromDateTime(ent.UtcDate),
                Heading             = ent.Heading,
                SatellitesVisible   = ent.SatellitesVisible,
                SatellitesUsed      = ent.SatellitesUsed,
                FixType             = ent.FixType,
                UtcCreated          = Timestamp.FromDateTime(ent.UtcCreated),
                GeofenceId          = ent.Geofence != null ? (int)ent.Geofence.Id : 0,
                HorizontalError     = ent.HorizontalError,
                VerticalError       = ent.VerticalError,
                LockType            = ent.LockType
            };
            return buf;
        }

        /// <summary>
        /// GeofenceId counts as present only when above 0. DeviceId, even 0, is always passed to
        /// GetOrNewEntity. SatellitesVisible, SatellitesUsed and LockType are cast to the entity's
        /// short? and byte? types.
        /// </summary>
        public static GpsPosition ToEntity(ProtocolBuffers.GnssPosition buf, MasterData masterData)
        {
            // ToDateTime yields UTC-kind values, so a later ToBuf call meets the Kind that
            // FromDateTime needs.
            var entity = new GpsPosition
            {
                Id                = buf.Id,
                Device            = masterData.Devices.GetOrNewEntity(buf.DeviceId),
                Latitude          = buf.Latitude,
                Longitude         = buf.Longitude,
                Altitude          = buf.Altitude,
                Speed             = buf.Speed,
                Track             = buf.Track,
                UtcDate           = buf.UtcTimestamp.ToDateTime(),
                Heading           = buf.Heading,
                SatellitesVisible = (short?)buf.SatellitesVisible,
                SatellitesUsed    = (short?)buf.SatellitesUsed,
                FixType           = buf.FixType,
                UtcCreated        = buf.UtcCreated.ToDateTime(),
                Geofence          = buf.GeofenceId > 0 ? masterData.Geofences.GetOrNewEntity(buf.GeofenceId) : null,
                HorizontalError   = buf.HorizontalError,
                VerticalError     = buf.VerticalError,
                LockType          = (byte?)buf.LockType
            };
            return entity;
        }
    }
}
