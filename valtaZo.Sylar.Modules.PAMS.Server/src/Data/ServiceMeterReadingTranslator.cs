using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using valtaZo.Sylar.Common;
using Google.Protobuf.WellKnownTypes;
using DataAccess = valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    /// <summary>
    /// Provides methods to translate entities between the data transfer object (<see cref="ServiceMeterReading" />) and protocol buffer (<see cref="ServiceMeterReading" />) representations.
    /// </summary>
    public static class ServiceMeterReadingTranslator
    {
        /// <summary>
        /// Deserializes a Data Transfer Object (DTO) instance into an entity.
        /// </summary>
        /// <param name="dto">The ServiceMeterReading instance.</param>
        /// <param name="masterData">The master data instance.</param>
        /// <returns>The ServiceMeterReading entity instance.</returns>
        public static ServiceMeterReading ToEntity(DataAccess.ServiceMeterReading dto, MasterData masterData)
        {
            return new ServiceMeterReading
            {
                Id = dto.Id,
                Device = masterData.Devices.GetOrNewEntity(dto.DeviceId),
                UtcTimestamp = dto.UtcTimestamp,
                MeterId = dto.MeterId,
                EngineOperatingTime = dto.EngineOperatingTime,
                ReadingType = dto.ReadingType,
                UtcCreated = dto.UtcCreated,
                IsEnabled = dto.Enabled,
                UtcLastModified = dto.UtcLastModified ?? DataEntityBase.UtcMinValue
            };
        }

        /// <summary>
        /// Serializes a ServiceMeterReading into its DTO representation.
        /// </summary>
        /// <param name="ent">The ServiceMeterReading entity instance.</param>
        /// <returns>The ServiceMeterReading DTO.</returns>
        public static DataAccess.ServiceMeterReading ToDto(ServiceMeterReading ent)
        {
            return new DataAccess.ServiceMeterReading
            {
                Id = ent.Id,
                DeviceId = (ent.Device != null) ? (int)ent.Device.Id : 0,
                UtcTimestamp = ent.UtcTimestamp,
                MeterId = ent.MeterId,
                EngineOperatingTime = ent.EngineOperatingTime,
                ReadingType = ent.ReadingType,
                UtcCreated = ent.UtcCreated,
                Enabled = ent.IsEnabled,
            };
        }

        /// <summary>
        /// Serializes a ServiceMeterReading entity instance into its protocol buffer representation.
        /// </summary>
        /// <param name="ent">The ServiceMeterReading entity instance.</param>
        /// <returns>The ServiceMeterReading protocol buffer object.</returns>
        public static ProtocolBuffers.ServiceMeterReading ToBuf(ServiceMeterReading ent)
        {
            return new ProtocolBuffers.ServiceMeterReading
            {
                Id = ent.Id,
                DeviceId = (ent.Device != null) ? (int)ent.Device.Id : 0,
                UtcTimestamp = Timestamp.FromDateTime(ent.UtcTimestamp),
                MeterId = (int)ent.MeterId,
                EngineOperatingTime = Duration.FromTimeSpan(ent.EngineOperatingTime),
                ReadingType = (int)ent.ReadingType,
                UtcCreated = Timestamp.FromDateTime(ent.UtcCreated),
                IsEnabled = ent.IsEnabled,
                UtcLastModifiedDate = Timestamp.FromDateTime(ent.UtcLastModified)
            };
        }

        /// <summary>
        /// Deserializes a protocol buffer instance into an entity.
        /// </summary>
        /// <param name="buf">The ServiceMeterReading protocol buffer instance.</param>
        /// <param name="masterData">The master data instance.</param>
        /// <returns>The ServiceMeterReading entity instance.</returns>
        public static ServiceMeterReading ToEntity(ProtocolBuffers.ServiceMeterReading buf, MasterData masterData)
        {
            return new ServiceMeterReading
            {
                Id = buf.Id,
                Device = masterData.Devices.GetOrNewEntity(buf.DeviceId),
                UtcTimestamp = buf.UtcTimestamp.ToDateTime(),
                MeterId = (ServiceMeterId) buf.MeterId,
                EngineOperatingTime = buf.EngineOperatingTime.ToTimeSpan(),
                ReadingType = (ServiceMeterReadingType) buf.ReadingType,
                UtcCreated = buf.UtcCreated.ToDateTime(),
                IsEnabled = buf.IsEnabled,
                UtcLastModified = buf.UtcLastModifiedDate.ToDateTime()
            };
        }
    }
}
