/*
 * Converts plant manager cycles into the PlantManagerCycle entity from either a
 * valtaZo.PAMS.DataAccess record or a ProtocolBuffers message, and turns an entity into a message.
 * Devices are resolved through masterData.Devices.GetOrNewEntity. GPS positions go through
 * GpsPositionTranslator in the Data namespace, which is called only when a position is present.
 * Optional times, positions, methods and SMU values stay null in each direction. SMU values differ
 * by shape: the record holds a number of seconds, the entity a TimeSpan and the message a protobuf
 * Duration.
 */
using valtaZo.PAMS.DataAccess;
using System;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    /// <summary>
    /// This given static class is responsible for plant manager cycle data object
    /// translations between an given entity and DTO.
    /// </summary>
    public static class PlantManagerCycleTranslator
    {
        #region Methods

        /// <summary>
        /// This function converts a given <see cref="valtaZo.PAMS.DataAccess.PlantManagerCycle"/>
        /// instance into an entity.
        /// 
        /// Parameters:
        /// - dto (valtaZo.PAMS.DataAccess.PlantManagerCycle);
        /// - masterData (MasterData).
        /// 
        /// Returns a PlantManagerCycle.
        /// </summary>
        public static PlantManagerCycle ToEntity(valtaZo.PAMS.DataAccess.PlantManagerCycle dto, MasterData masterData)
        {
            // OnSmu and OffSmu are read as seconds, so a record value of 5400 becomes a TimeSpan
            // of 1 hour 30 minutes. OnMethod and OffMethod are cast straight to
            // PlantManagerCycleOnOffMethod. A C# enum cast does not check that the number names a
            // defined member, so an unknown value passes through. A missing UtcLastModified falls
            // back to DataEntityBase.UtcMinValue. UtcStartTime, UtcOnTime and UtcOffTime map to
            // UtcStart, UtcOnDate and UtcOffDate.
            return new PlantManagerCycle
            {
                Id = dto.Id,
                Device = masterData.Devices.GetOrNewEntity(dto.DeviceId),
                Flags = dto.Flags,
                UtcStart = dto.UtcStartTime,
                StartPosition = dto.StartPosition == null ? null : valtaZo.Sylar.Modules.PAMS.Server.Data.GpsPositionTranslator.ToEntity(dto.StartPosition, masterData),
                UtcOnDate = dto.UtcOnTime,
                OnPosition = dto.OnPosition == null ? null : valtaZo.Sylar.Modules.PAMS.Server.Data.GpsPositionTranslator.ToEntity(dto.OnPosition, masterData),
                OnMethod = dto.OnMethod == null ? (PlantManagerCycleOnOffMethod?)null : (PlantManagerCycleOnOffMethod)dto.OnMethod,
                OnSmu = dto.OnSmu == null ? (TimeSpan?)null : TimeSpan.FromSeconds(dto.OnSmu.Value),
                UtcOffDate = dto.UtcOffTime,
                OffPosition = dto.OffPosition == null ? null : valtaZo.Sylar.Modules.PAMS.Server.Data.GpsPositionTranslator.ToEntity(dto.OffPosition, masterData),
                OffMethod = dto.OffMethod == null ? (PlantManagerCycleOnOffMethod?)null : (PlantManagerCycleOnOffMethod)dto.OffMethod,
                OffSmu = dto.OffSmu == null ? (TimeSpan?)null : TimeSpan.FromSeconds(dto.OffSmu.Value),
                FuelUsed = dto.FuelUsed,
                IsEnabled = dto.IsEnabled,
                UtcLastModified = dto.UtcLastModified ?? DataEntityBase.UtcMinValue,
                UtcCreated = dto.UtcCreated
            };
        }

        /// <summary>
        /// This function converts a given <see cref="PlantManagerCycle"/> instance into a buffer.
        /// 
        /// Parameters:
        /// - ent (PlantManagerCycle).
        /// 
        /// Returns a ProtocolBuffers.PlantManagerCycle.
        /// </summary>
        public static valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PlantManagerCycle ToBuf(PlantManagerCycle ent)
        {
            // Device is dereferenced without a null check, so it must be set. The methods are
            // written as nullable ints, and the SMU values as Durations rather than seconds.
            // Timestamp.FromDateTime throws unless the DateTime Kind is Utc, so every time set on
            // the entity must be UTC. This includes UtcLastModified and UtcCreated, which are
            // always written.
            return new valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PlantManagerCycle
            {
                Id = ent.Id,
                DeviceId = (int)ent.Device.Id,
                Flags = ent.Flags,
                UtcStartTime = ent.UtcStart == null ? null : Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(ent.UtcStart.Value),
                StartPosition = ent.StartPosition == null ? null : valtaZo.Sylar.Modules.PAMS.Server.Data.GpsPositionTranslator.ToBuf(ent.StartPosition),
                UtcOnTime = ent.UtcOnDate == null ? null : Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(ent.UtcOnDate.Value),
                OnPosition = ent.OnPosition == null ? null : valtaZo.Sylar.Modules.PAMS.Server.Data.GpsPositionTranslator.ToBuf(ent.OnPosition),
                OnMethod = ent.OnMethod == null ? (int?)null : (int)ent.OnMethod.Value,
                OnSmu = ent.OnSmu == null ? null : Google.Protobuf.WellKnownTypes.Duration.FromTimeSpan(ent.OnSmu.Value),
                UtcOffTime = ent.UtcOffDate == null ? null : Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(ent.UtcOffDate.Value),
                OffPosition = ent.OffPosition == null ? null : valtaZo.Sylar.Modules.PAMS.Server.Data.GpsPositionTranslator.ToBuf(ent.OffPosition),
                OffMethod = ent.OffMethod == null ? (int?)null : (int)ent.OffMethod.Value,
                OffSmu = ent.OffSmu == null ? null : Google.Protobuf.WellKnownTypes.Duration.FromTimeSpan(ent.OffSmu.Value),
                FuelUsed = ent.FuelUsed,
                IsEnabled = ent.IsEnabled,
                UtcLastModified = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(ent.UtcLastModified),
                UtcCreated = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(ent.UtcCreated)
            };
        }

        /// <summary>
        /// This function converts a given
        /// <see cref="valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PlantManagerCycle"/>
        /// into an entity.
        /// 
        /// Parameters:
        /// - buf (valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PlantManagerCycle);
        /// - masterData (MasterData).
        /// 
        /// Returns an PlantManagerCycle.
        /// </summary>
        public static PlantManagerCycle ToEntity(valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PlantManagerCycle buf, MasterData masterData)
        {
            // Mirrors ToBuf: absent message fields become null, Durations convert back with
            // ToTimeSpan, and Timestamps with ToDateTime, which yields UTC values. Unlike the
            // record path, UtcLastModified has no fallback, so the message must carry both it and
            // UtcCreated. The method numbers are cast to the enum without range checks.
            return new PlantManagerCycle
            {
                Id = buf.Id,
                Device = masterData.Devices.GetOrNewEntity(buf.DeviceId),
                Flags = buf.Flags,
                UtcStart = buf.UtcStartTime == null ? (DateTime?)null : buf.UtcStartTime.ToDateTime(),
                StartPosition = buf.StartPosition == null ? null : valtaZo.Sylar.Modules.PAMS.Server.Data.GpsPositionTranslator.ToEntity(buf.StartPosition, masterData),
                UtcOnDate = buf.UtcOnTime == null ? (DateTime?)null : buf.UtcOnTime.ToDateTime(),
                OnPosition = buf.OnPosition == null ? null : valtaZo.Sylar.Modules.PAMS.Server.Data.GpsPositionTranslator.ToEntity(buf.OnPosition, masterData),
                OnMethod = buf.OnMethod == null ? (PlantManagerCycleOnOffMethod?)null : (PlantManagerCycleOnOffMethod)buf.OnMethod,
                OnSmu = buf.OnSmu == null ? (TimeSpan?)null : buf.OnSmu.ToTimeSpan(),
                UtcOffDate = buf.UtcOffTime == null ? (DateTime?)null : buf.UtcOffTime.ToDateTime(),
                OffPosition = buf.OffPosition == null ? null : valtaZo.Sylar.Modules.PAMS.Server.Data.GpsPositionTranslator.ToEntity(buf.OffPosition, masterData),
                OffMethod = buf.OffMethod == null ? (PlantManagerCycleOnOffMethod?)null : (PlantManagerCycleOnOffMethod)buf.OffMethod,
                OffSmu = buf.OffSmu == null ? (TimeSpan?)null : buf.OffSmu.ToTimeSpan(),
                FuelUsed = buf.FuelUsed,
                IsEnabled = buf.IsEnabled,
                UtcLastModified = buf.UtcLastModified.ToDateTime(),
                UtcCreated = buf.UtcCreated.ToDateTime()
            };
        }

        #endregion // Methods
    }
}
