/*
 * Translates loader load cycles, with their load passes, between the valtaZo.PAMS.DataAccess
 * record, the LoaderLoadCycle entity and the ProtocolBuffers message. Both ToEntity methods build
 * the cycle first and then add its passes through CopyOrAddEntity on the cycle's LoaderLoadPasses
 * collection. Devices and materials are resolved through the GetOrNewEntity lookups on masterData.
 * ToBuf hands each pass to LoadPassTranslator.ToBuf and the message ToEntity hands each to
 * LoadPassTranslator.ToEntity, while the record path builds its passes inline. ToDTO writes cycle
 * fields only, with no passes and no created or modified times.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using Google.Protobuf.WellKnownTypes;
using System;
using System.Linq;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    /// <summary>
    /// This class is responsible for loader load cycle data object
    /// translations between an given entity and DTO.
    /// </summary>
    public static class LoaderLoadCycleTranslator
    {
        #region Methods

        /// <summary>
        /// This function converts a given <see cref="valtaZo.PAMS.DataAccess.LoaderLoadCycle"/>
        /// instance into an entity.
        /// 
        /// Parameters:
        /// - dto (valtaZo.PAMS.DataAccess.LoaderLoadCycle);
        /// - masterData (MasterData).
        /// 
        /// Returns a LoaderLoadCycle.
        /// </summary>
        public static LoaderLoadCycle ToEntity(this valtaZo.PAMS.DataAccess.LoaderLoadCycle dto, MasterData masterData)
        {
            // This is an extension method on the data-access record. A null TruckId or MaterialId
            // leaves Truck or Material null with no lookup, while DeviceId is always looked up. A
            // missing UtcLastModified falls back to DataEntityBase.UtcMinValue, and UtcCreated is
            // copied as is. The record's EngineRunningTime maps to the entity's RunTime.
            LoaderLoadCycle loaderLoadCycle = new LoaderLoadCycle
            {
                Id = dto.Id,
                IsEnabled = dto.Enabled,
                Device = masterData.Devices.GetOrNewEntity(dto.DeviceId),
                Truck = dto.TruckId == null ? null : masterData.Devices.GetOrNewEntity(dto.TruckId.Value),
                Tonnage = dto.Tonnage,
                TargetTons = dto.TargetTons,
                FuelUsed = dto.FuelUsed,
                LoaderPasses = dto.LoaderPasses,
                LoadDuration = dto.LoadDuration,
                HangDuration = dto.HangDuration,
                RunTime = dto.EngineRunningTime,
                UtcStart = dto.UtcStartTime,
                UtcEnd = dto.UtcEndTime,
                TrammingDistance = dto.TrammingDistance,
                TrammingDuration = dto.TrammingDuration,
                Flags = dto.Flags,
                Material = dto.MaterialId == null ? null : masterData.Materials.GetOrNewEntity(dto.MaterialId.Value),
                UtcLastModified = dto.UtcLastModified ?? DataEntityBase.UtcMinValue,
                UtcCreated = dto.UtcCreated
            };

            // Passes are added after the initializer because each one needs the finished cycle's
            // Id and its LoaderLoadPasses collection. An empty LoaderLoadPasses list on the record
            // adds no passes here.
            foreach (valtaZo.PAMS.DataAccess.LoaderLoadPass dtoLoaderLoadPass in dto.LoaderLoadPasses)
            {
                // LoadCycleId comes from the new cycle's Id cast to int, not from the record's
                // pass, so every pass points at this cycle. A missing pass UtcLastModified becomes
                // DataEntityBase.UtcMinValue, as for the cycle.
                loaderLoadCycle.LoaderLoadPasses.CopyOrAddEntity(new LoaderLoadPass
                {
                    Id = dtoLoaderLoadPass.Id,
                    LoadCycleId = (int)loaderLoadCycle.Id,
                    Tonnage = dtoLoaderLoadPass.Tonnage,
                    UtcStart = dtoLoaderLoadPass.UtcStartTime,
                    UtcEnd = dtoLoaderLoadPass.UtcEndTime,
                    UtcLastModified = dtoLoaderLoadPass.UtcLastModified ?? DataEntityBase.UtcMinValue
                });
            }

            return loaderLoadCycle;
        }

        /// <summary>
        /// This function converts a given <see cref="LoaderLoadCycle"/> instance into a DTO.
        /// 
        /// Parameters:
        /// - ent (LoaderLoadCycle).
        /// 
        /// Returns an valtaZo.PAMS.DataAccess.LoaderLoadCycle.
        /// </summary>
        public static valtaZo.PAMS.DataAccess.LoaderLoadCycle ToDTO(LoaderLoadCycle ent)
        {
            // A null Device writes DeviceId 0, while a null Truck, Material or TruckLoadCycle
            // writes a null id. RunTime goes to EngineRunningTime.
            return new valtaZo.PAMS.DataAccess.LoaderLoadCycle
            {
                Id = ent.Id,
                Enabled = ent.IsEnabled,
                DeviceId = ent.Device == null ? 0 : (int)ent.Device.Id,
                TruckId = ent.Truck == null ? (int?)null : (int)ent.Truck.Id,
                Flags = ent.Flags,
                MaterialId = ent.Material == null ? (int?)null : (int)ent.Material.Id,
                TruckCycleId = ent.TruckLoadCycle == null ? (int?)null : (int)ent.TruckLoadCycle.Id,
                Tonnage = ent.Tonnage,
                TargetTons = ent.TargetTons,
                LoaderPasses = ent.LoaderPasses,
                LoadDuration = ent.LoadDuration,
                FuelUsed = ent.FuelUsed,
                HangDuration = ent.HangDuration,
                TrammingDuration = ent.TrammingDuration,
                TrammingDistance = ent.TrammingDistance,
                UtcStartTime = ent.UtcStart,
                UtcEndTime = ent.UtcEnd,
                EngineRunningTime = ent.RunTime
            };
        }

        /// <summary>
        /// This function converts a given <see cref="LoaderLoadCycle"/> instance into a buffer.
        /// 
        /// Parameters:
        /// - ent (LoaderLoadCycle).
        /// 
        /// Returns a ProtocolBuffers.LoaderLoadCycle.
        /// </summary>
        public static ProtocolBuffers.LoaderLoadCycle ToBuf(LoaderLoadCycle ent)
        {
            // Device is read without a null check, so it must be set. A missing Truck, Material or
            // TruckLoadCycle is written as id 0, and nullable durations and times become null
            // message fields. Timestamp.FromDateTime throws for a DateTime whose Kind is not Utc,
            // so UtcStart, UtcEnd, UtcLastModified and UtcCreated must carry DateTimeKind.Utc.
            ProtocolBuffers.LoaderLoadCycle buf = new ProtocolBuffers.LoaderLoadCycle
            {
                Id = ent.Id,
                DeviceId = (int)ent.Device.Id,
                TruckId = ent.Truck == null ? 0 : (int)ent.Truck.Id,
                Flags = (uint)ent.Flags,
                Tonnage = ent.Tonnage,
                FuelUsed = ent.FuelUsed,
                TruckLoadCycleId = ent.TruckLoadCycle == null ? 0 : (int)ent.TruckLoadCycle.Id,
                LoaderPasses = ent.LoaderPasses,
                LoadDuration = ent.LoadDuration == null ? null : Duration.FromTimeSpan(ent.LoadDuration.Value),
                RunDuration = ent.RunTime == null ? null : Duration.FromTimeSpan(ent.RunTime.Value),
                UtcStartTime = ent.UtcStart == null ? null : Timestamp.FromDateTime(ent.UtcStart.Value),
                UtcEndTime = ent.UtcEnd == null ? null : Timestamp.FromDateTime(ent.UtcEnd.Value),
                MaterialId = ent.Material == null ? 0 : (int)ent.Material.Id,
                TargetTons = ent.TargetTons,
                IsEnabled = ent.IsEnabled,
                HangDuration = ent.HangDuration == null ? null : Duration.FromTimeSpan(ent.HangDuration.Value),
                TrammingDuration = ent.TrammingDuration == null ? null : Duration.FromTimeSpan(ent.TrammingDuration.Value),
                TrammingDistance = ent.TrammingDistance,
                UtcLastModified = Timestamp.FromDateTime(ent.UtcLastModified),
                UtcCreated = Timestamp.FromDateTime(ent.UtcCreated)
            };

            // LoadPasses is a repeated field, so Add takes the whole projected sequence. Each pass
            // message takes its cycle id from that pass's own LoadCycleId.
            buf.LoadPasses.Add(ent.LoaderLoadPasses.Select(o => LoadPassTranslator.ToBuf(o)));

            return buf;
        }

        /// <summary>
        /// This function converts a given <see cref="ProtocolBuffers.LoaderLoadCycle"/>
        /// into an entity.
        /// 
        /// Parameters:
        /// - buf (ProtocolBuffers.LoaderLoadCycle);
        /// - masterData (MasterData).
        /// 
        /// Returns a LoaderLoadCycle.
        /// </summary>
        public static LoaderLoadCycle ToEntity(ProtocolBuffers.LoaderLoadCycle buf, MasterData masterData)
        {
            // Any id of 0 or below means no truck and no material, which matches the 0 that ToBuf
            // writes. For example, TruckId 0 gives a null Truck, while TruckId 12 gives the device
            // looked up for 12. DeviceId is looked up whatever its value. UtcLastModified and
            // UtcCreated are read without null checks, so the message must carry both.
            // TruckLoadCycleId is not read.
            LoaderLoadCycle loaderLoadCycle = new LoaderLoadCycle
            {
                Id = buf.Id,
                Device = masterData.Devices.GetOrNewEntity(buf.DeviceId),
                Truck = buf.TruckId > 0 ? masterData.Devices.GetOrNewEntity(buf.TruckId) : null,
                Flags = (LoaderLoadCycleFlags)buf.Flags,
                Tonnage = buf.Tonnage,
                FuelUsed = buf.FuelUsed,
                LoaderPasses = buf.LoaderPasses,
                LoadDuration = buf.LoadDuration == null ? (TimeSpan?)null : buf.LoadDuration.ToTimeSpan(),
                RunTime = buf.RunDuration == null ? (TimeSpan?)null : buf.RunDuration.ToTimeSpan(),
                UtcStart = buf.UtcStartTime == null ? (DateTime?)null : buf.UtcStartTime.ToDateTime(),
                UtcEnd = buf.UtcEndTime == null ? (DateTime?)null : buf.UtcEndTime.ToDateTime(),
                Material = buf.MaterialId > 0 ? masterData.Materials.GetOrNewEntity(buf.MaterialId) : null,
                TargetTons = buf.TargetTons,
                IsEnabled = buf.IsEnabled,
                HangDuration = buf.HangDuration == null ? (TimeSpan?)null : buf.HangDuration.ToTimeSpan(),
                TrammingDuration = buf.TrammingDuration == null ? (TimeSpan?)null : buf.TrammingDuration.ToTimeSpan(),
                TrammingDistance = buf.TrammingDistance,
                UtcLastModified = buf.UtcLastModified.ToDateTime(),
                UtcCreated = buf.UtcCreated.ToDateTime()
            };

            foreach (ProtocolBuffers.LoaderLoadPass bufPass in buf.LoadPasses)
            {
                // Unlike the record path, each pass keeps the cycle id carried in its own message,
                // via LoadPassTranslator.ToEntity, instead of taking this cycle's Id.
                loaderLoadCycle.LoaderLoadPasses.CopyOrAddEntity(LoadPassTranslator.ToEntity(bufPass, masterData));
            }

            return loaderLoadCycle;
        }
        #endregion // Methods
    }
}
