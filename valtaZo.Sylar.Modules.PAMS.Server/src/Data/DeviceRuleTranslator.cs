using System.Linq;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using Google.Protobuf.WellKnownTypes;
using DataAccess = valtaZo.PAMS.DataAccess;
using Rule = valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Rule;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    /// <summary>
    /// Provides methods to translate device rules between the data transfer object (<see cref="DataAccess.DeviceRuleBase" />) and protocol buffer (<see cref="Rule" />) representations.
    /// </summary>
    public static class DeviceRuleTranslator
    {
        /// <summary>
        /// Deserializes a device rule DTO into an entity.
        /// </summary>
        /// <param name="dto">The device rule DTO.</param>
        /// <param name="masterData">The master data instance.</param>
        /// <param name="ent">The device rule entity.</param>
        public static void ToEntity(DataAccess.DeviceRuleBase dto, MasterData masterData, DeviceRuleBase ent)
        {
            ent.Id = dto.Id;
            ent.IsEnabled = dto.IsEnabled;
            ent.Name = dto.Name;
            ent.Code = dto.Code;
            ent.Ordinal = dto.Ordinal;
            ent.UtcLastModified = dto.UtcLastModified ?? EntityBase.UtcMinValue;
            ent.Device1 = (dto.DeviceId1.HasValue)
                ? masterData.Devices.GetOrNewEntity(dto.DeviceId1.Value)
                : null;
            ent.DeviceType1 = (dto.DeviceTypeId1.HasValue)
                ? masterData.DeviceTypes.GetOrNewEntity(dto.DeviceTypeId1.Value)
                : null;
            ent.ResetChanged();
        }

        /// <summary>
        /// Serializes a device rule entity into its DTO representation.
        /// </summary>
        /// <param name="ent">The device rule entity.</param>
        /// <param name="dto">The device rule DTO.</param>
        public static void ToDTO(DeviceRuleBase ent, DataAccess.DeviceRuleBase dto)
        {
            dto.Id = (int)ent.Id;
            dto.IsEnabled = ent.IsEnabled;
            dto.Name = ent.Name;
            dto.Code = ent.Code;
            dto.Ordinal = ent.Ordinal;
            dto.DeviceId1 = (int?)ent.Device1?.Id;
            dto.DeviceTypeId1 = (int?)ent.DeviceType1?.Id;
        }

        /// <summary>
        /// Serializes a device rule entity into its Protocol Buffer representation.
        /// </summary>
        /// <param name="ent">The device rule entity.</param>
        /// <param name="ruleType">Rule type enumeration value.</param>
        /// <param name="buf">The device rule Protocol Buffer instance.</param>
        public static void ToBuf(DeviceRuleBase ent, int ruleType, Rule buf)
        {
            buf.RuleType = ruleType;
            buf.Id = ent.Id;
            buf.UtcLastModified = Timestamp.FromDateTime(ent.UtcLastModified);
            buf.IsEnabled = ent.IsEnabled;
            buf.Name = ent.Name;
            buf.Code = ent.Code;
            buf.Ordinal = ent.Ordinal;
            buf.DeviceId1 = (int?)ent.Device1?.Id;
            buf.DeviceTypeId1 = (int?)ent.DeviceType1?.Id;
        }

        /// <summary>
        /// Deserializes a device rule from a data buffer into an entity.
        /// </summary>
        /// <param name="buf">The device rule Protocol Buffer instance.</param>
        /// <param name="masterData">The master data instance.</param>
        /// <param name="ent">The device rule entity.</param>
        public static void ToEntity(Rule buf, MasterData masterData, DeviceRuleBase ent)
        {
            ent.Id = buf.Id;
            ent.IsEnabled = buf.IsEnabled;
            ent.Name = buf.Name;
            ent.Code = buf.Code;
            ent.UtcLastModified = buf.UtcLastModified.ToDateTime();
            ent.Ordinal = buf.Ordinal;
            ent.Device1 = buf.DeviceId1.HasValue
                ? masterData.Devices.GetOrNewEntity((int)buf.DeviceId1.Value)
                : null;
            ent.DeviceType1 = buf.DeviceTypeId1.HasValue
                ? masterData.DeviceTypes.GetOrNewEntity((int)buf.DeviceTypeId1.Value)
                : null;
            ent.ResetChanged();
        }
    }
}
