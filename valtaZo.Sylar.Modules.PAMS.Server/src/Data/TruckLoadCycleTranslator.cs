/*
 * Converts truck load cycle records between three shapes: the data-access DTO, the protocol-buffer
 * message and the in-memory TruckLoadCycle entity of this namespace. Going from DTO or message to
 * entity turns foreign-key ids into shared objects by calling GetOrNewEntity on the matching
 * MasterData collection, so cycles that use the same device or material point to one instance.
 * Going back flattens those objects to ids, and GPS positions go through GpsPositionTranslator in
 * both directions. The class is static, keeps no state and needs no call order.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using System;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
  public static class TruckLoadCycleTranslator
  {
    /// <summary>
    /// Extension method that builds the entity from a DTO. The device is always resolved. Each
    /// nullable id (loader, material, both load groups) and each position becomes null when absent,
    /// so no placeholder master-data entry is created for it.
    /// </summary>
    public static TruckLoadCycle ToEntity( this valtaZo.PAMS.DataAccess.TruckLoadCycle dto, MasterData masterData )
    {
      // A null UtcLastModified is replaced by DataEntityBase.UtcMinValue. This keeps the entity's
      // timestamp non-null, which ToBuf relies on when it converts it unconditionally.
      TruckLoadCycle entity = new TruckLoadCycle
      {
        Id = dto.Id,
        IsEnabled = dto.Enabled,

        Device = masterData.Devices.GetOrNewEntity( dto.DeviceId ),
        StartPosition = dto.StartPosition != null ? GpsPositionTranslator.ToEntity( dto.StartPosition, masterData ) : null,
        LoadPosition = dto.LoadPosition != null ? GpsPositionTranslator.ToEntity( dto.LoadPosition, masterData ) : null,
        DumpPosition = dto.DumpPosition != null ? GpsPositionTranslator.ToEntity( dto.DumpPosition, masterData ) : null,
        Loader = dto.LoaderId != null ? masterData.Devices.GetOrNewEntity( dto.LoaderId.Value ) : null,

        Flags = dto.Flags,

        Tonnage = dto.Tonnage,
        TargetTons = dto.TargetTons,
        FuelUsed = dto.FuelUsed,
        LoaderPasses = dto.LoaderPasses,
        GearChanges = dto.GearChanges,
        LoadDuration = dto.LoadDuration,
        StoppedEmptyTime = dto.StoppedEmptyTime,
        TravelEmptyTime = dto.TravelEmptyTime,
        TravelEmptyDistance = dto.TravelEmptyDistance,
        StoppedLoadedTime = dto.StoppedLoadedTime,
        TravelLoadedTime = dto.TravelLoadedTime,
        TravelLoadedDistance = dto.TravelLoadedDistance,
        IdleTime = dto.EngineIdlingTime,
        QueueTime = dto.QueueingTime,
        RunTime = dto.EngineRunningTime,
        UtcStart = dto.UtcStartTime,
        UtcLoad = dto.UtcLoadDate,
        UtcEnd = dto.UtcEndTime,
        Material = dto.MaterialId != null ? masterData.Materials.GetOrNewEntity( dto.MaterialId.Value ) : null,
        LoadGroup = dto.LoadGroupId != null ? masterData.LoadGroups.GetOrNewEntity( dto.LoadGroupId.Value ) : null,
        LoadGroup2 = dto.LoadGroup2Id != null ? masterData.LoadGroupIIs.GetOrNewEntity( dto.LoadGroup2Id.Value ) : null,
        Notes = dto.Note,

        UtcLastModified = dto.UtcLastModified ?? valtaZo.PAMS.DataAccess.DataEntityBase.UtcMinValue,
        UtcCreated = dto.UtcCreated
      };

      return entity;
    }

    /// <summary>
    /// Flattens each reference to its Id, or null when the reference is missing. The one exception
    /// is the device, which falls back to 0 because DeviceId is written as a non-nullable int.
    /// </summary>
    public static valtaZo.PAMS.DataAccess.TruckLoadCycle ToDTO( TruckLoadCycle ent )
    {
      // The distances go through int? before double?. When the entity value has a fraction, the
      // int? step truncates it toward zero, so 12.7 is stored as 12.
      valtaZo.PAMS.DataAccess.TruckLoadCycle dto = new valtaZo.PAMS.DataAccess.TruckLoadCycle
      {
        Id = ent.Id,
        Enabled = ent.IsEnabled,
        DeviceId = ( int )( ent.Device?.Id ?? 0 ),
        LoaderId = ( int? )ent.Loader?.Id,
        Flags = ent.Flags,
        Tonnage = ent.Tonnage,
        TargetTons = ent.TargetTons,
        FuelUsed = ent.FuelUsed,
        LoaderPasses = ent.LoaderPasses,
        GearChanges = ent.GearChanges,
        LoadDuration = ( TimeSpan? )ent.LoadDuration,
        MaterialId = ( int? )ent.Material?.Id,
        LoadGroupId = ( int? )ent.LoadGroup?.Id,
        LoadGroup2Id = ( int? )ent.LoadGroup2?.Id,
        StartPosition = ent.StartPosition != null ? GpsPositionTranslator.ToDto( ent.StartPosition ) : null,
        LoadPosition = ent.LoadPosition != null ? GpsPositionTranslator.ToDto( ent.LoadPosition ) : null,
        DumpPosition = ent.DumpPosition != null ? GpsPositionTranslator.ToDto( ent.DumpPosition ) : null,

        UtcStartTime = ( DateTime? )ent.UtcStart,
        UtcLoadDate = ( DateTime? )ent.UtcLoad,
        UtcEndTime = ( DateTime? )ent.UtcEnd,
        StoppedEmptyTime = ( TimeSpan? )ent.StoppedEmptyTime,
        TravelEmptyTime = ( TimeSpan? )ent.TravelEmptyTime,
        TravelEmptyDistance = ( double? )( int? )ent.TravelEmptyDistance,
        StoppedLoadedTime = ( TimeSpan? )ent.StoppedLoadedTime,
        TravelLoadedTime = ( TimeSpan? )ent.TravelLoadedTime,
        TravelLoadedDistance = ( double? )( int? )ent.TravelLoadedDistance,
        EngineIdlingTime = ( TimeSpan? )ent.IdleTime,
        QueueingTime = ( TimeSpan? )ent.QueueTime,
        EngineRunningTime = ( TimeSpan? )ent.RunTime,

        Note = ent.Notes
      };

      return dto;
    }

    /// <summary>
    /// Builds the wire message. Optional references are encoded as 0, and ToEntity(buf) reads any
    /// id that is not above 0 as "no reference". Device is dereferenced without a null check, so it
    /// must be set. Nullable durations and times are left as unset message fields when null.
    /// </summary>
    public static valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.TruckLoadCycle ToBuf( TruckLoadCycle ent )
    {
      // Timestamp.FromDateTime rejects a DateTime whose Kind is not Utc. The UtcStart, UtcLoad,
      // UtcEnd, UtcLastModified and UtcCreated values must therefore be UTC, or the conversion
      // throws.
      valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.TruckLoadCycle buf = new ProtocolBuffers.TruckLoadCycle
      {
        Id = ent.Id,

        DeviceId = ( int )ent.Device.Id,
        StartPosition = ent.StartPosition != null ? GpsPositionTranslator.ToBuf( ent.StartPosition ) : null,
        LoadPosition = ent.LoadPosition != null ? GpsPositionTranslator.ToBuf( ent.LoadPosition ) : null,
        DumpPosition = ent.DumpPosition != null ? GpsPositionTranslator.ToBuf( ent.DumpPosition ) : null,
        LoaderId = ( int )( ent.Loader?.Id ?? 0 ),
        Flags = ( uint )ent.Flags,

        Tonnage = ent.Tonnage,
        FuelUsed = ent.FuelUsed,
        LoaderPasses = ent.LoaderPasses,
        GearChanges = ent.GearChanges,
        LoadDuration = ent.LoadDuration != null ? Google.Protobuf.WellKnownTypes.Duration.FromTimeSpan( ent.LoadDuration.Value ) : null,
        StoppedEmptyDuration = ent.StoppedEmptyTime != null ? Google.Protobuf.WellKnownTypes.Duration.FromTimeSpan( ent.StoppedEmptyTime.Value ) : null,
        TravelEmptyDuration = ent.TravelEmptyTime != null ? Google.Protobuf.WellKnownTypes.Duration.FromTimeSpan( ent.TravelEmptyTime.Value ) : null,
        TravelEmptyDistance = ent.TravelEmptyDistance,
        StoppedLoadedDuration = ent.StoppedLoadedTime != null ? Google.Protobuf.WellKnownTypes.Duration.FromTimeSpan( ent.StoppedLoadedTime.Value ) : null,
        TravelLoadedDuration = ent.TravelLoadedTime != null ? Google.Protobuf.WellKnownTypes.Duration.FromTimeSpan( ent.TravelLoadedTime.Value ) : null,
        TravelLoadedDistance = ent.TravelLoadedDistance,
        IdleDuration = ent.IdleTime != null ? Google.Protobuf.WellKnownTypes.Duration.FromTimeSpan( ent.IdleTime.Value ) : null,
        QueueDuration = ent.QueueTime != null ? Google.Protobuf.WellKnownTypes.Duration.FromTimeSpan( ent.QueueTime.Value ) : null,
        RunDuration = ent.RunTime != null ? Google.Protobuf.WellKnownTypes.Duration.FromTimeSpan( ent.RunTime.Value ) : null,
        UtcStartTime = ent.UtcStart != null ? Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime( ent.UtcStart.Value ) : null,
        UtcLoadTime = ent.UtcLoad != null ? Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime( ent.UtcLoad.Value ) : null,
        UtcEndTime = ent.UtcEnd != null ? Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime( ent.UtcEnd.Value ) : null,
        MaterialId = ( int )( ent.Material?.Id ?? 0 ),
        TargetTons = ent.TargetTons,
        LoadGroupId = ( int )( ent.LoadGroup?.Id ?? 0 ),
        LoadGroupIIId = ( int )( ent.LoadGroup2?.Id ?? 0 ),

        Notes = ent.Notes,

        IsEnabled = ent.IsEnabled,
        UtcLastModified = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime( ent.UtcLastModified ),
        UtcCreated = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime( ent.UtcCreated )
      };

      // Flags are sent as uint. ToEntity(buf) casts them back to TruckLoadCycleFlags, so the bit
      // pattern is preserved.
      return buf;
    }

    /// <summary>
    /// Reverses ToBuf. An id of 0 or below gives a null reference for the loader, material and both
    /// load groups. DeviceId is resolved even when it is 0. As a result, an entity whose loader has
    /// Id 0 comes back with no loader after a ToBuf/ToEntity round trip.
    /// </summary>
    public static TruckLoadCycle ToEntity( ProtocolBuffers.TruckLoadCycle buf, MasterData masterData )
    {
      // Optional durations and times map an unset message field to null through ?. and turn into
      // TimeSpan or DateTime when set. UtcLastModified and UtcCreated are read without ?., so both
      // must be present in the message.
      TruckLoadCycle entity = new TruckLoadCycle
      {
        Id = buf.Id,

        Device = masterData.Devices.GetOrNewEntity( buf.DeviceId ),
        StartPosition = buf.StartPosition != null ? GpsPositionTranslator.ToEntity( buf.StartPosition, masterData ) : null,
        LoadPosition = buf.LoadPosition != null ? GpsPositionTranslator.ToEntity( buf.LoadPosition, masterData ) : null,
        DumpPosition = buf.DumpPosition != null ? GpsPositionTranslator.ToEntity( buf.DumpPosition, masterData ) : null,
        Loader = buf.LoaderId > 0 ? masterData.Devices.GetOrNewEntity( buf.LoaderId ) : null,
        Flags = ( TruckLoadCycleFlags )buf.Flags,

        Tonnage = buf.Tonnage,
        FuelUsed = buf.FuelUsed,
        LoaderPasses = buf.LoaderPasses,
        GearChanges = buf.GearChanges,
        LoadDuration = buf.LoadDuration?.ToTimeSpan(),
        StoppedEmptyTime = buf.StoppedEmptyDuration?.ToTimeSpan(),
        TravelEmptyTime = buf.TravelEmptyDuration?.ToTimeSpan(),
        TravelEmptyDistance = buf.TravelEmptyDistance,
        StoppedLoadedTime = buf.StoppedLoadedDuration?.ToTimeSpan(),
        TravelLoadedTime = buf.TravelLoadedDuration?.ToTimeSpan(),
        TravelLoadedDistance = buf.TravelLoadedDistance,
        IdleTime = buf.IdleDuration?.ToTimeSpan(),
        QueueTime = buf.QueueDuration?.ToTimeSpan(),
        RunTime = buf.RunDuration?.ToTimeSpan(),
        UtcStart = buf.UtcStartTime?.ToDateTime(),
        UtcLoad = buf.UtcLoadTime?.ToDateTime(),
        UtcEnd = buf.UtcEndTime?.ToDateTime(),
        Material = buf.MaterialId > 0 ? masterData.Materials.GetOrNewEntity( buf.MaterialId ) : null,
        TargetTons = buf.TargetTons,
        LoadGroup = buf.LoadGroupId > 0 ? masterData.LoadGroups.GetOrNewEntity( buf.LoadGroupId ) : null,
        LoadGroup2 = buf.LoadGroupIIId > 0 ? masterData.LoadGroupIIs.GetOrNewEntity( buf.LoadGroupIIId ) : null,

        Notes = buf.Notes,

        IsEnabled = buf.IsEnabled,
        UtcLastModified = buf.UtcLastModified.ToDateTime(),
        UtcCreated = buf.UtcCreated.ToDateTime()
      };

      // The entity returned holds references to objects that live in MasterData's collections.
      // Changing a referenced device or material through it therefore affects every cycle that
      // shares that instance.
      return entity;
    }
  }
}
