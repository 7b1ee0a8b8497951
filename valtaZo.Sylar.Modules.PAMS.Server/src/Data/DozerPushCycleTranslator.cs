/*
 * Converts dozer push cycle records between three shapes: the data-access record, the domain
 * entity and the protocol buffer message. The whole-cycle methods build their result field by
 * field. They resolve device and material ids through the master data lookups and pass positions
 * to GpsPositionTranslator through small null-guarding helpers. Nullable TimeSpan and DateTime
 * values become protobuf Duration and Timestamp messages and back, with null standing for an
 * absent message. Overloads are chosen by argument type, so each nested field picks its own
 * converter.
 */
using System;
using Google.Protobuf.WellKnownTypes;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using Timestamp = Google.Protobuf.WellKnownTypes.Timestamp;
using ProtoBuf = valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    public static class DozerPushCycleTranslator
    {
        /// <summary>
        /// Builds an entity from a data-access record. A null MaterialId gives a null Material
        /// without any lookup. Durations, dates and measures are copied directly. Flags passes
        /// through int so its stored bits map unchanged onto DozerPushCycleFlags.
        /// </summary>
        public static DozerPushCycle ToEntity(valtaZo.PAMS.DataAccess.DozerPushCycle dto, MasterData masterData)
        {
            var entity = new DozerPushCycle
                {
                    Id = dto.Id,
                    Device = masterData.Devices.GetOrNewEntity(dto.DeviceId),
                    Material = dto.MaterialId != null ? masterData.Materials.GetOrNewEntity((int) dto.MaterialId) : null,
                    WorkDuration = dto.WorkDuration,
                    IdleDuration = dto.IdleDuration,
                    FuelUsed = dto.FuelUsed,
                    GpsDistanceTravelled = dto.GpsDistanceTravelled,
                    TrackDistanceTravelled = dto.TrackDistanceTravelled,
                    AverageRollAngle = dto.AverageRollAngle,
                    AveragePitchAngle = dto.AveragePitchAngle,
                    VolumePushed = dto.VolumePushed,
                    UtcStart = dto.UtcStartDate,
                    UtcPushStartDate = dto.UtcPushStartDate,
                    UtcPushEndDate = dto.UtcPushEndDate,
                    UtcEnd = dto.UtcEndDate,
                    StartPosition = ToEntity(dto.StartPosition, masterData),
                    PushStartPosition = ToEntity(dto.PushStartPosition, masterData),
                    PushEndPosition = ToEntity(dto.PushEndPosition, masterData),
                    EndPosition = ToEntity(dto.EndPosition, masterData),
                    Flags = (DozerPushCycleFlags) (int) dto.Flags,
                    IsEnabled = dto.Enabled,
                    UtcLastModified = dto.UtcLastModified,
                    UtcCreated = dto.UtcCreated,
                };
            return entity;
        }

        /// <summary>
        /// Keeps a missing position on the data-access record as null instead of passing it to
        /// GpsPositionTranslator.
        /// </summary>
        public static GpsPosition ToEntity(GnssPosition position, MasterData masterData)
        {
            if (position == null)
                return null;

            return GpsPositionTranslator.ToEntity(position, masterData);
        }

        /// <summary>
        /// Device must be non-null because its Id is read without a check. A missing Material is
        /// written as MaterialId 0, which the message-reading ToEntity turns back into null.
        /// Timestamp.FromDateTime accepts only DateTime values of Kind Utc, so every date here must
        /// be UTC or the conversion throws.
        /// </summary>
        public static ProtoBuf.DozerPushCycle ToBuf(DozerPushCycle ent)
        {
            var buf = new ProtoBuf.DozerPushCycle
                {
                    Id = ent.Id,
                    DeviceId = (int) ent.Device.Id,
                    MaterialId = ent.Material != null ? (int) ent.Material.Id : 0,
                    WorkDuration = ToBuf(ent.WorkDuration),
                    IdleDuration = ToBuf(ent.IdleDuration),
                    FuelUsed = ent.FuelUsed,
                    GpsDistanceTravelled = ent.GpsDistanceTravelled,
                    TrackDistanceTravelled = ent.TrackDistanceTravelled,
                    AverageRollAngle = ent.AverageRollAngle,
                    AveragePitchAngle = ent.AveragePitchAngle,
                    VolumePushed = ent.VolumePushed,
                    UtcStartDate = ToBuf(ent.UtcStart),
                    UtcPushStartDate = ToBuf(ent.UtcPushStartDate),
                    UtcPushEndDate = ToBuf(ent.UtcPushEndDate),
                    UtcEndDate = ToBuf(ent.UtcEnd),
                    StartPosition = ToBuf(ent.StartPosition),
                    PushStartPosition = ToBuf(ent.PushStartPosition),
                    PushEndPosition = ToBuf(ent.PushEndPosition),
                    EndPosition = ToBuf(ent.EndPosition),
                    Flags = (uint) ent.Flags,
                    IsEnabled = ent.IsEnabled,
                    UtcLastModified = ToBuf((DateTime?) ent.UtcLastModified),
                    UtcCreated = ToBuf((DateTime?) ent.UtcCreated),
                };
            return buf;
        }

        /// <summary>
        /// Null in gives null out, leaving the message field unset; any other value becomes a
        /// protobuf Duration.
        /// </summary>
        public static Duration ToBuf(TimeSpan? timeSpan)
        {
            return timeSpan == null
                ? null
                : Duration.FromTimeSpan(timeSpan.Value);
        }

        /// <summary>
        /// Null stays null; a non-null value must have DateTimeKind.Utc or Timestamp.FromDateTime
        /// throws.
        /// </summary>
        public static Timestamp ToBuf(DateTime? dateTime)
        {
            return dateTime == null
                ? null
                : Timestamp.FromDateTime(dateTime.Value);
        }

        /// <summary>
        /// Returns null for a missing position so the nested message field stays unset.
        /// </summary>
        public static ProtoBuf.GnssPosition ToBuf(GpsPosition position)
        {
            if (position == null)
                return null;

            return GpsPositionTranslator.ToBuf(position);
        }

        /// <summary>
        /// Does the reverse of ToBuf. Material is looked up only for a positive MaterialId: 7
        /// resolves through masterData.Materials, while 0 (how ToBuf writes no material) gives
        /// null. UtcLastModified and UtcCreated are unwrapped with .Value, so a message lacking
        /// either timestamp throws InvalidOperationException.
        /// </summary>
        public static DozerPushCycle ToEntity(ProtoBuf.DozerPushCycle buf, MasterData masterData)
        {
            var entity = new DozerPushCycle
                {
                    Id = buf.Id,
                    Device = masterData.Devices.GetOrNewEntity(buf.DeviceId),
                    Material = buf.MaterialId > 0 ? masterData.Materials.GetOrNewEntity(buf.MaterialId) : null,
                    WorkDuration = ToEntity(buf.WorkDuration),
                    IdleDuration = ToEntity(buf.IdleDuration),
                    FuelUsed = buf.FuelUsed,
                    GpsDistanceTravelled = buf.GpsDistanceTravelled,
                    TrackDistanceTravelled = buf.TrackDistanceTravelled,
                    AverageRollAngle = buf.AverageRollAngle,
                    AveragePitchAngle = buf.AveragePitchAngle,
                    VolumePushed = buf.VolumePushed,
                    UtcStart = ToEntity(buf.UtcStartDate),
                    UtcPushStartDate = ToEntity(buf.UtcPushStartDate),
                    UtcPushEndDate = ToEntity(buf.UtcPushEndDate),
                    UtcEnd = ToEntity(buf.UtcEndDate),
                    StartPosition = ToEntity(buf.StartPosition, masterData),
                    PushStartPosition = ToEntity(buf.PushStartPosition, masterData),
                    PushEndPosition = ToEntity(buf.PushEndPosition, masterData),
                    EndPosition = ToEntity(buf.EndPosition, masterData),
                    Flags = (DozerPushCycleFlags) (int) buf.Flags,
                    IsEnabled = buf.IsEnabled,
                    UtcLastModified = ToEntity(buf.UtcLastModified).Value,
                    UtcCreated = ToEntity(buf.UtcCreated).Value,
                };
            return entity;
        }

        /// <summary>
        /// A missing Duration becomes null rather than TimeSpan.Zero, so unset and zero-length
        /// durations stay distinct.
        /// </summary>
        public static TimeSpan? ToEntity(Duration duration)
        {
            return duration == null
                ? (TimeSpan?) null
                : duration.ToTimeSpan();
        }

        /// <summary>
        /// A missing Timestamp becomes null; a present one converts to a DateTime of Kind Utc.
        /// </summary>
        public static DateTime? ToEntity(Timestamp timestamp)
        {
            return timestamp == null
                ? (DateTime?) null
                : timestamp.ToDateTime();
        }

        /// <summary>
        /// Applies the same null guard as the data-access overload, for positions read from a
        /// message.
        /// </summary>
        public static GpsPosition ToEntity(ProtoBuf.GnssPosition position, MasterData masterData)
        {
            if (position == null)
                return null;

            return GpsPositionTranslator.ToEntity(position, masterData);
        }
    }
}
