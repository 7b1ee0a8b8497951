/*
 * Converts devices between the DTO, the entity and the protocol buffer message, resolving linked
 * device types and spatial models through the shared MasterData. The DTO path finds the device
 * type by its Type number and adds a new one to MasterData.DeviceTypes when none matches, so
 * reading DTOs can grow the master data. The message path looks types up by Id instead. The comms
 * bypass flag travels in the DTO as a generic property entry but as a plain field in the message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;

using Google.Protobuf.WellKnownTypes;
using DataAccess = valtaZo.PAMS.DataAccess;


namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    /// <summary>
    /// Static class for converting between dto, entity and procol buffer entities
    /// </summary>
    public static class DeviceTranslator
    {
        public static Device ToEntity(DataAccess.Device dto, MasterData masterData)
        {
            DeviceType deviceType = masterData.DeviceTypes.FirstOrDefault(t => t.Type == dto.Type);
            if (deviceType == null)
            {
                deviceType = new DeviceType
                {
                    Id = dto.Type,
                    Type = dto.Type,
                };
                masterData.DeviceTypes.Add(deviceType);
            }

            SpatialModel spatialModel = (dto.SpatialModelId.HasValue) ? masterData.SpatialModels.GetOrNewEntity(dto.SpatialModelId.Value) : null;

            var device = new Device
            {
                DeviceType = deviceType,
	            Subtype = dto.SubType,
                Description = dto.Description,
                IPAddress = dto.IPAddress,
                SpatialModel = spatialModel,
            };

            // Parse device properties for known properties
            EntityProperty prpty = dto.Properties.FirstOrDefault(p => p.PropertyId == DataAccess.Device.CommsBypassModePropertyId);
            // When the property is absent, the flag keeps whatever value a new Device starts with.
            // When it is present, only "1", "y" or "Y" give true, and any other value gives false.
            if (prpty != null)
            {
                device.IsInCommsBypassMode = prpty.Value == "1" || prpty.Value == "y" || prpty.Value == "Y";
            }

            ListEntityBaseTranslator.ToEntity(dto, device);

            return device;
        }

        public static DataAccess.Device ToDTO(Device ent)
        {
		    // A device without a type is written with type 255.
		    var d = new DataAccess.Device
		    {
			    Type = (uint)(ent.DeviceType != null ? ent.DeviceType.Type : 255),
            	SubType =  ent.Subtype,
                Description = ent.Description,
                IPAddress = ent.IPAddress,
                SpatialModelId = (int?)ent.SpatialModel?.Id,
		    };

		    var props = new List<EntityProperty>();
		    // The property is written only when the flag has a value, as "1" or "0", so a null
		    // flag produces an empty property array.
		    if (ent.IsInCommsBypassMode != null)
		    {
			    props.Add(new EntityProperty
			    {
				    PropertyId = DataAccess.Device.CommsBypassModePropertyId,
				    Value = ((bool)ent.IsInCommsBypassMode) ? "1" : "0"
			    });
            }

            d.Properties = props.ToArray();

            ListEntityBaseTranslator.ToDTO(ent, d);

            return d;
        }

        public static ProtocolBuffers.Device ToBuf(Device ent)
        {
            // A missing device type or spatial model is sent as id 0, and null strings become
            // empty strings for the protobuf string fields.
            return new ProtocolBuffers.Device
            {
                Id = ent.Id,
                UtcLastModified = Timestamp.FromDateTime(ent.UtcLastModified),
                IsEnabled = ent.IsEnabled,
                Name = ent.Name ?? string.Empty,
                Code = ent.Code ?? string.Empty,
                DeviceTypeId = (int)(ent.DeviceType?.Id ?? 0),
                Subtype = ent.Subtype,
                Description = ent.Description ?? string.Empty,
                IpAddress = ent.IPAddress ?? string.Empty,
                SpatialModelId = (int)(ent.SpatialModel?.Id ?? 0),
                IsInCommsBypassMode = ent.IsInCommsBypassMode,
            };
        }

        public static Device ToEntity(ProtocolBuffers.Device buf, MasterData masterData)
        {
            // Ids of 0 or below map back to null references, mirroring ToBuf. Subtype is narrowed
            // to a byte.
            return new Device
            {
                Id = buf.Id,
                UtcLastModified = buf.UtcLastModified.ToDateTime(),
                IsEnabled = buf.IsEnabled,
                Name = buf.Name,
                Code = buf.Code,
                DeviceType = (buf.DeviceTypeId > 0) ? masterData.DeviceTypes.GetOrNewEntity(buf.DeviceTypeId) : null,
                Subtype = (byte)buf.Subtype,
                Description = buf.Description,
                IPAddress = buf.IpAddress,
                SpatialModel = (buf.SpatialModelId > 0) ? masterData.SpatialModels.GetOrNewEntity(buf.SpatialModelId) : null,
                IsInCommsBypassMode = buf.IsInCommsBypassMode,
                IsChanged = false,
            };
        }
    }
}
