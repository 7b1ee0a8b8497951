/*
 * Converts fixed objects among DTO, entity and protocol buffer forms. A fixed object is a location
 * (latitude, longitude, altitude) and an orientation (yaw, pitch, roll) with an optional spatial
 * model. The DTO methods copy only these fields and leave the common list fields to
 * ListEntityBaseTranslator. The buffer methods copy Id, timestamp, IsEnabled, Name and Code
 * themselves.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using DTO = valtaZo.PAMS.DataAccess.FixedObject;
using BUF = valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.FixedObject;
using Google.Protobuf.WellKnownTypes;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
	public static class FixedObjectTranslator
	{
		public static FixedObject ToEntity(DTO dto, MasterData masterData)
		{
			// A null SpatialModelId gives an object with no spatial model.
			SpatialModel spatialModel = dto.SpatialModelId.HasValue ? 
				masterData.SpatialModels.GetOrNewEntity(dto.SpatialModelId.Value) : null;

			FixedObject ent = new FixedObject
			{
				SpatialModel = spatialModel,
				Latitude = dto.LatitudeDegrees,
				Longitude = dto.LongitudeDegrees,
				Altitude = dto.Altitude,
				Yaw = dto.Yaw,
				Pitch = dto.Pitch,
				Roll = dto.Roll,
			};

			ListEntityBaseTranslator.ToEntity(dto, ent);

			return ent;
		}

		public static valtaZo.PAMS.DataAccess.FixedObject ToDTO(FixedObject ent)
		{
			valtaZo.PAMS.DataAccess.FixedObject dto = new valtaZo.PAMS.DataAccess.FixedObject
			{
				SpatialModelId = (int?)ent.SpatialModel?.Id,
				LatitudeDegrees = ent.Latitude,
				LongitudeDegrees = ent.Longitude,
				Altitude = ent.Altitude,
				Yaw = ent.Yaw,
				Pitch = ent.Pitch,
				Roll = ent.Roll
			};

			ListEntityBaseTranslator.ToDTO(ent, dto);
			return dto;
		}

		public static valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.FixedObject ToBuf(FixedObject ent)
		{
			// Google.Protobuf string setters reject null, so Name and Code fall back to empty
			// strings. A missing spatial model is sent as id 0.
			return new ProtocolBuffers.FixedObject()
			{
				Id = ent.Id,
				UtcLastModified = Timestamp.FromDateTime(ent.UtcLastModified),
				IsEnabled = ent.IsEnabled,
				Name = ent.Name ?? string.Empty,
				Code = ent.Code ?? string.Empty,

				SpatialModelId = ent.SpatialModel != null ? (int)ent.SpatialModel.Id : 0,
				Latitude = ent.Latitude,
				Longitude = ent.Longitude,
				Altitude = ent.Altitude,
				Yaw = ent.Yaw,
				Pitch = ent.Pitch,
				Roll = ent.Roll,
			};
		}

		public static FixedObject ToEntity(ProtocolBuffers.FixedObject buf, MasterData masterData)
		{
			// Any SpatialModelId of 0 or less is read as "no model", matching the 0 that ToBuf
			// writes. For example, 7 resolves model 7 through masterData, and 0 yields null.
			// IsChanged is false, so the decoded object starts out unmodified.
			return new FixedObject
			{
				Id = buf.Id,
				UtcLastModified = buf.UtcLastModified.ToDateTime(),
				IsEnabled = buf.IsEnabled,
				Name = buf.Name,
				Code = buf.Code,

				SpatialModel = buf.SpatialModelId > 0 ? masterData.SpatialModels.GetOrNewEntity(buf.SpatialModelId) : null,
				Latitude = buf.Latitude,
				Longitude = buf.Longitude,
				Altitude = buf.Altitude,
				Yaw = buf.Yaw,
				Pitch = buf.Pitch,
				Roll = buf.Roll,

				IsChanged = false
			};
		}
	}
}
