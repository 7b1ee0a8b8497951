/*
 * Converts parameter values between the data-access record, the module's entity and the protocol
 * buffer message. Both entity builders resolve the device id through the master data's device
 * lookup, so the entity holds a device object rather than a bare id. The protobuf path casts ids
 * to int and sends times as Timestamps.
 */
using System;
using Google.Protobuf.WellKnownTypes;
using PAMSNET = valtaZo.PAMS.DataAccess;
using SLRNET = valtaZo.Sylar.Modules.PAMS.Server;
using SLRBUF = valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    public static class ParameterValueTranslator
    {
        #region Entity from DTO

        public static ParameterValue ToEntity(this PAMSNET.ParameterValue dto, MasterData masterData)
        {
            return new ParameterValue()
            {
                Id = dto.Id,
                ParameterId = dto.ParameterId,
                Device = masterData.Devices.GetOrNewEntity(dto.DeviceId),
                Value = dto.Value,
                UtcLastUpdate = dto.UtcLastUpdate,
                UtcReadingTime = dto.UtcReadingTime,
            };
        }

        #endregion

        #region Protocol buffer
        #region To protocol buffer
        public static SLRBUF.ParameterValue ToBuf(ParameterValue ent)
        {
            return new SLRBUF.ParameterValue
            {
                Id = ent.Id,
                DeviceId = ent.Device != null ? (int)ent.Device.Id : 0,
                ParameterId = (int)ent.ParameterId,
                Value = Convert.ToSingle(ent.Value),
                UtcLastUpdate = Timestamp.FromDateTime(ent.UtcLastUpdate),
                UtcReadingTime = Timestamp.FromDateTime(ent.UtcReadingTime),
            };
        }
        #endregion

        #region From protocol buffer
        public static ParameterValue ToEntity(SLRBUF.ParameterValue buf, MasterData masterData)
        {
            return new ParameterValue()
            {
                Id = buf.Id,
                Device = masterData.Devices.GetOrNewEntity(buf.DeviceId),
                ParameterId = (uint)buf.ParameterId,
                Value = buf.Value,
                UtcLastUpdate = buf.UtcLastUpdate.ToDateTime(),
                UtcReadingTime = buf.UtcReadingTime.ToDateTime(),
            };
        }
        #endregion
        #endregion
    }
}
