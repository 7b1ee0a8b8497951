using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using valtaZo.Sylar.Common;
using Google.Protobuf.WellKnownTypes;
using DataAccess = valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    /// <summary>
    /// Provides methods to translate entities between the data transfer object (<see cref="DataAccess.MachinePose" />) and protocol buffer (<see cref="ProtocolBuffers.MachinePose" />) representations.
    /// </summary>
    public static class MachinePoseTranslator
    {
        /// <summary>
        /// Deserializes a Data Transfer Object (DTO) instance into an entity.
        /// </summary>
        /// <param name="dto">The MachinePose instance.</param>
        /// <param name="masterData">The master data instance.</param>
        /// <returns>The MachinePose entity instance.</returns>
        public static MachinePose ToEntity(this DataAccess.MachinePose dto, MasterData masterData)
        {
            return new MachinePose
            {
                Id = dto.Id,
                Device = masterData.Devices.GetOrNewEntity(dto.DeviceId),
                UtcTimestamp = dto.UtcTimestamp,
                BodyPose = dto.BodyPose,
                ImplementPose = dto.ImplementPose,
                ImplementSize = dto.ImplementSize ?? 0,
                FixType = dto.FixType ?? 0,
                Faults = dto.Faults ?? 0,
                Reason = dto.Reason ?? 0
            };
        }

        /// <summary>
        /// Serializes a MachinePose into its protocol buffer representation.
        /// </summary>
        /// <param name="ent">The MachinePose instance.</param>
        /// <returns>The MachinePose protocol buffer instance.</returns>
        public static ProtocolBuffers.MachinePose ToBuf(MachinePose ent)
        {
            return new ProtocolBuffers.MachinePose
            {
                Id = ent.Id,
                DeviceId = (ent.Device != null) ? (int)ent.Device.Id : 0,
                UtcTimestamp = Timestamp.FromDateTime(ent.UtcTimestamp),
                BodyPose = ent.BodyPose.HasValue ? ToBuf(ent.BodyPose.Value) : null,
                ImplementPose = ent.ImplementPose.HasValue ? ToBuf(ent.ImplementPose.Value) : null,
                ImplementSize = ent.ImplementSize,
                FixType = ent.FixType,
                Faults = ent.Faults,
                Reason = ent.Reason
            };
        }
        /// <summary>
        /// Serialises a pose into its protocol buffer representation.
        /// </summary>
        /// <param name="pose">The pose data struct to serialise. Cannot be <c>null</c></param>
        /// <returns>The <see cref="Pose"/> protocol buffer representation.</returns>
        public static valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Pose ToBuf(valtaZo.PAMS.DataAccess.Pose pose)
        {
            return new valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Pose()
            {
                North = pose.North,
                East = pose.East,
                Elevation = pose.Elevation,
                Yaw = pose.Yaw,
                Pitch = pose.Pitch,
                Roll = pose.Roll
            };
        }

        /// <summary>
        /// Deserializes a protocol buffer instance into an entity.
        /// </summary>
        /// <param name="buf">The MachinePose protocol buffer instance.</param>
        /// <param name="masterData">The master data instance.</param>
        /// <returns>The MachinePose entity instance.</returns>
        public static MachinePose ToEntity(ProtocolBuffers.MachinePose buf, MasterData masterData)
        {
            return new MachinePose
            {
                Id = buf.Id,
                Device = masterData.Devices.GetOrNewEntity(buf.DeviceId),
                UtcTimestamp = buf.UtcTimestamp.ToDateTime(),
                BodyPose = (buf.BodyPose == null) ? (valtaZo.PAMS.DataAccess.Pose?)null : ToEnt(buf.BodyPose),
                ImplementPose = (buf.ImplementPose == null) ? (valtaZo.PAMS.DataAccess.Pose?)null : ToEnt(buf.ImplementPose),
                ImplementSize = buf.ImplementSize,
                FixType = (byte)buf.FixType,
                Faults = (byte)buf.Faults,
                Reason = (byte)buf.Reason
            };
        }

        /// <summary>
        /// Deserialises a <see cref="Pose"/> protocol buffer into its data transfer object.
        /// </summary>
        /// <param name="pose">The protocol buffer pose instance.</param>
        /// <returns>The <see cref="Pose"/> data transfer object.</returns>
        public static valtaZo.PAMS.DataAccess.Pose ToEnt(ProtocolBuffers.Pose pose)
        {
            return new valtaZo.PAMS.DataAccess.Pose
            {
                North = pose.North,
                East = pose.East,
                Elevation = pose.Elevation,
                Yaw = pose.Yaw,
                Pitch = pose.Pitch,
                Roll = pose.Roll
            };
        }
    }
}
