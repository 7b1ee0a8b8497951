using System;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using Google.Protobuf.WellKnownTypes;
using DataAccess = valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    /// <summary>
    /// Provides methods to translate messages between the data transfer object 
    /// (<see cref="DataAccess.TextMessage" />) and Protocol Buffer (<see cref="OperatorMessage" />) representations.
    /// </summary>
    public static class OperatorMessageTranslator
    {
       
        /// <summary>
        /// Deserializes a Data Transfer Object (DTO) instance into an entity.
        /// </summary>
        /// <param name="dto">The DTO instance.</param>
        /// <returns>The OperatorMessage instance.</returns>
        public static OperatorMessage ToEntity(DataAccess.TextMessage dto, MasterData masterData)
        {
            var ent = new OperatorMessage { Id = dto.Id };

            // First the device references...
            ent.SourceDevice = (dto.SourceDeviceId.HasValue && dto.SourceDeviceId.Value > 0)
                ? masterData.Devices.GetOrNewEntity(dto.SourceDeviceId.Value) : null;

            ent.DestinationDevice = (dto.DestinationDeviceId.HasValue && dto.DestinationDeviceId.Value > 0)
                ? masterData.Devices.GetOrNewEntity(dto.DestinationDeviceId.Value) : null;

            // ...then the message body...
            ent.Text = dto.Message;
            
            // ...then the message status...
            ent.Status = dto.Status;

            // ...then timestamps...
            ent.UtcLastModified = dto.UtcLastModified ?? DataEntityBase.UtcMinValue;
            ent.UtcSent = dto.UtcSentDate;
            ent.UtcDeliveredDate = dto.UtcDeliveredDate;
            ent.UtcReadDate = dto.UtcReadDate;
            ent.UtcExpiryDate = dto.UtcExpiryDate;

            return ent;
        }

        /// <summary>
        /// Serializes an operator message entity into its Protocol Buffer representation.
        /// </summary>
        /// <param name="ent">The OperatorMessage instance.</param>
        /// <returns>The Protocol Buffer instance.</returns>
        public static ProtocolBuffers.OperatorMessage ToBuf(OperatorMessage ent)
        {
            return new ProtocolBuffers.OperatorMessage
            {
                Id = ent.Id,
                SourceDeviceId = (ent.SourceDevice != null) ? (int) ent.SourceDevice.Id : 0,
                DestinationDeviceId = (ent.DestinationDevice != null) ? (int)ent.DestinationDevice.Id : 0,
                Message = ent.Text,
                Status = (int)ent.Status,
                UtcSentDate = (ent.UtcSent != null)
                        ? Timestamp.FromDateTime(ent.UtcSent.GetValueOrDefault())
                        : null,
                UtcReadDate = (ent.UtcReadDate != null)
                    ? Timestamp.FromDateTime(ent.UtcReadDate.GetValueOrDefault())
                        : null,
                UtcLastModifiedDate = Timestamp.FromDateTime(ent.UtcLastModified),
                UtcDeliveredDate = (ent.UtcDeliveredDate != null) ? Timestamp.FromDateTime(ent.UtcDeliveredDate.GetValueOrDefault()) : null,
                UtcExpiryDate = (ent.UtcExpiryDate != null) ? Timestamp.FromDateTime(ent.UtcExpiryDate.GetValueOrDefault()) : null
            };
        }

        /// <summary>
        /// Deserializes a protocol buffer instance into an entity.
        /// </summary>
        /// <param name="buf">The OperatorMessage protocol buffer instance.</param>
        /// <param name="masterData">The master data instance.</param>
        /// <returns>The OperatorMessage entity instance.</returns>
        public static OperatorMessage ToEntity(ProtocolBuffers.OperatorMessage buf, MasterData masterData)
        {
            return new OperatorMessage
            {
                Id = buf.Id,
                SourceDevice = (buf.SourceDeviceId > 0) ? masterData.Devices.GetOrNewEntity(buf.SourceDeviceId) : null,
                DestinationDevice = (buf.DestinationDeviceId > 0) ? masterData.Devices.GetOrNewEntity(buf.DestinationDeviceId) : null,
                Text =  buf.Message,
                Status = (TextMessageStatus)buf.Status,
                UtcSent = (buf.UtcSentDate == null) ? (DateTime?) null : buf.UtcSentDate.ToDateTime(),
                UtcReadDate = (buf.UtcReadDate == null) ? (DateTime?) null : buf.UtcReadDate.ToDateTime(),
                UtcLastModified = buf.UtcLastModifiedDate.ToDateTime(),
                UtcDeliveredDate = (buf.UtcDeliveredDate == null) ? (DateTime?)null : buf.UtcDeliveredDate.ToDateTime(),
                UtcExpiryDate = (buf.UtcExpiryDate == null) ? (DateTime?)null : buf.UtcExpiryDate.ToDateTime()
            };
        }
    }
}
