using System;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    /// <summary>
    /// This class handles data object translations between loader load pass entity
    /// instances and PAMS Server protocol buffer instances.
    /// </summary>
    public class LoadPassTranslator
    {
        #region Methods

        /// <summary>
        /// This function converts a given load pass instance into a buffer.
        /// 
        /// Parameters:
        /// - ent (LoaderLoadPass).
        /// 
        /// Returns a ProtocolBuffers.LoaderLoadPass.
        /// </summary>
        public static ProtocolBuffers.LoaderLoadPass ToBuf(LoaderLoadPass ent)
        {
            return new ProtocolBuffers.LoaderLoadPass
            {
                Id = ent.Id,
                Cycleid = ent.LoadCycleId,
                Tonnage = ent.Tonnage,
                UtcStartTime = ent.UtcStart == null ? null : Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(ent.UtcStart.Value),
                UtcEndTime = ent.UtcEnd == null ? null : Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(ent.UtcEnd.Value),
                UtcLastModified = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(ent.UtcLastModified)
            };
        }

        /// <summary>
        /// This function converts a given given <see cref="ProtocolBuffers.LoaderLoadPass"/>
        /// instance into an entity.
        /// 
        /// Parameters:
        /// - buf (ProtocolBuffers.LoaderLoadPass);
        /// - masterData (MasterData).
        /// 
        /// Returns a LoaderLoadPass.
        /// </summary>
        public static LoaderLoadPass ToEntity(ProtocolBuffers.LoaderLoadPass buf, MasterData masterData)
        {
            return new LoaderLoadPass
            {
                Id = buf.Id,
                LoadCycleId = (int)buf.Cycleid,
                Tonnage = buf.Tonnage,
                UtcStart = buf.UtcStartTime == null ? (DateTime?)null : buf.UtcStartTime.ToDateTime(),
                UtcEnd = buf.UtcEndTime == null ? (DateTime?)null : buf.UtcEndTime.ToDateTime(),
                UtcLastModified = buf.UtcLastModified.ToDateTime()
            };
        }

        #endregion // Methods
    }
}
