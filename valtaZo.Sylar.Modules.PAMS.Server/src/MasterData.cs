/*
 * Holds cached master data as forty-four observable collections indexed by Id, one per entity
 * kind, from activities and devices to the many rule types. Update builds a fresh MasterData from
 * received data by passing each received entity through the matching local collection's
 * CopyOrAddEntity and adding whatever that returns. CopyTo pushes the same entity instances into
 * another MasterData, and Clear empties every collection in place. GetUnitOrAddNew links a Device
 * to a Unit of the active site, and Device.Unit calls it when its cached unit is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using valtaZo.Sylar.Common;

using Root = valtaZo.Sylar.Infrastructure.Root;
using Site = valtaZo.Sylar.Infrastructure.Site;
using Unit = valtaZo.Sylar.Infrastructure.Unit;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	public class MasterData
	{
		/// <summary>
		/// Each collection indexes its entities by the long Id returned from the selector given
		/// here. The properties are getter-only, so the collection objects never change after
		/// construction and only their contents are altered, by Clear, by CopyTo on a target, or by
		/// AddRange on a result built by Update.
		/// </summary>
		public IndexedObservableCollection<Activity, long> Activities { get; } = new IndexedObservableCollection<Activity, long>(entity => entity.Id);
		public IndexedObservableCollection<DelayCode, long> DelayCodes { get; } = new IndexedObservableCollection<DelayCode, long>(entity => entity.Id);
		public IndexedObservableCollection<Device, long> Devices { get; } = new IndexedObservableCollection<Device, long>(entity => entity.Id);
		public IndexedObservableCollection<DeviceType, long> DeviceTypes { get; } = new IndexedObservableCollection<DeviceType, long>(entity => entity.Id);
		public IndexedObservableCollection<EventCodeInfo, long> EventCodeInfos { get; } = new IndexedObservableCollection<EventCodeInfo, long>(entity => entity.Id);
		public IndexedObservableCollection<Geofence, long> Geofences { get; } = new IndexedObservableCollection<Geofence, long>(entity => entity.Id);
		public IndexedObservableCollection<LoadGroup, long> LoadGroups { get; } = new IndexedObservableCollection<LoadGroup, long>(entity => entity.Id);
		public IndexedObservableCollection<Material, long> Materials { get; } = new IndexedObservableCollection<Material, long>(entity => entity.Id);
		public IndexedObservableCollection<Operator, long> Operators { get; } = new IndexedObservableCollection<Operator, long>(entity => entity.Id);
		/// <summary>
		/// The element type is PredefinedOperatorMessage; Update, Clear and CopyTo refer to this
		/// collection only by the property name OperatorMessages.
		/// </summary>
		public IndexedObservableCollection<PredefinedOperatorMessage, long> OperatorMessages { get; } = new IndexedObservableCollection<PredefinedOperatorMessage, long>(entity => entity.Id);
		public IndexedObservableCollection<Shift, long> Shifts { get; } = new IndexedObservableCollection<Shift, long>(entity => entity.Id);
		public IndexedObservableCollection<RequiredVersion, long> RequiredVersions { get; } = new IndexedObservableCollection<RequiredVersion, long>(entity => entity.Id);
		public IndexedObservableCollection<PreStartCheck, long> PreStartChecks { get; } = new IndexedObservableCollection<PreStartCheck, long>(entity => entity.Id);
		public IndexedObservableCollection<PreStartCheckList, long> PreStartCheckLists { get; } = new IndexedObservableCollection<PreStartCheckList, long>(entity => entity.Id);
		public IndexedObservableCollection<PreStartCheckListRule, long> PreStartCheckListRules { get; } = new IndexedObservableCollection<PreStartCheckListRule, long>(entity => entity.Id);
		public IndexedObservableCollection<SpatialModel, long> SpatialModels { get; } = new IndexedObservableCollection<SpatialModel, long>(entity => entity.Id);
		public IndexedObservableCollection<FixedObject, long> FixedObjects { get; } = new IndexedObservableCollection<FixedObject, long>(entity => entity.Id);
		/// <summary>
		/// Holds PredefinedDefect entities even though the property is named VehicleDefects.
		/// </summary>
		public IndexedObservableCollection<PredefinedDefect, long> VehicleDefects { get; } = new IndexedObservableCollection<PredefinedDefect, long>(entity => entity.Id);
		public IndexedObservableCollection<Tagset, long> Tagsets { get; } = new IndexedObservableCollection<Tagset, long>(entity => entity.Id);
		public IndexedObservableCollection<LoadGroupII, long> LoadGroupIIs { get; } = new IndexedObservableCollection<LoadGroupII, long>(entity => entity.Id);
		/// <summary>
		/// Holds plain Tag entities even though the property is named DefectReportActions.
		/// </summary>
		public IndexedObservableCollection<Tag, long> DefectReportActions { get; } = new IndexedObservableCollection<Tag, long>(entity => entity.Id);
		public IndexedObservableCollection<ExclusionRule, long> ExclusionRules { get; } = new IndexedObservableCollection<ExclusionRule, long>(entity => entity.Id);
		public IndexedObservableCollection<KeepOutRule, long> KeepOutRules { get; } = new IndexedObservableCollection<KeepOutRule, long>(entity => entity.Id);
		public IndexedObservableCollection<SpeedLimitRule, long> SpeedLimitRules { get; } = new IndexedObservableCollection<SpeedLimitRule, long>(entity => entity.Id);
		public IndexedObservableCollection<VehicleProtectionRule, long> VehicleProtectionRules { get; } = new IndexedObservableCollection<VehicleProtectionRule, long>(entity => entity.Id);
		public IndexedObservableCollection<CommsMonitoringRule, long> CommsMonitoringRules { get; } = new IndexedObservableCollection<CommsMonitoringRule, long>(entity => entity.Id);
		public IndexedObservableCollection<ActivityMapRule, long> ActivityMapRules { get; } = new IndexedObservableCollection<ActivityMapRule, long>(entity => entity.Id);
		public IndexedObservableCollection<DelayCodeMapRule, long> DelayCodeMapRules { get; } = new IndexedObservableCollection<DelayCodeMapRule, long>(entity => entity.Id);
		public IndexedObservableCollection<TargetPayloadRule, long> TargetPayloadRules { get; } = new IndexedObservableCollection<TargetPayloadRule, long>(entity => entity.Id);
		public IndexedObservableCollection<MaterialDestinationRule, long> MaterialDestinationRules { get; } = new IndexedObservableCollection<MaterialDestinationRule, long>(entity => entity.Id);
		public IndexedObservableCollection<AutoLogoffRule, long> AutoLogoffRules { get; } = new IndexedObservableCollection<AutoLogoffRule, long>(entity => entity.Id);
		public IndexedObservableCollection<TimeInGeofenceRule, long> TimeInGeofenceRules { get; } = new IndexedObservableCollection<TimeInGeofenceRule, long>(entity => entity.Id);
		public IndexedObservableCollection<MaterialMismatchRule, long> MaterialMismatchRules { get; } = new IndexedObservableCollection<MaterialMismatchRule, long>(entity => entity.Id);
		public IndexedObservableCollection<FixedObjectProximitiRule, long> FixedObjectProximitiRules { get; } = new IndexedObservableCollection<FixedObjectProximitiRule, long>(entity => entity.Id);
		public IndexedObservableCollection<ActivityDelayLogoffRule, long> ActivityDelayLogoffRules { get; } = new IndexedObservableCollection<ActivityDelayLogoffRule, long>(entity => entity.Id);
		public IndexedObservableCollection<CoastingInNeutralRule, long> CoastingInNeutralRules { get; } = new IndexedObservableCollection<CoastingInNeutralRule, long>(entity => entity.Id);
		public IndexedObservableCollection<EngineOverspeedRule, long> EngineOverspeedRules { get; } = new IndexedObservableCollection<EngineOverspeedRule, long>(entity => entity.Id);
		public IndexedObservableCollection<EngineUnderspeedRule, long> EngineUnderspeedRules { get; } = new IndexedObservableCollection<EngineUnderspeedRule, long>(entity => entity.Id);
		public IndexedObservableCollection<BrakeOverheatingRule, long> BrakeOverheatingRules { get; } = new IndexedObservableCollection<BrakeOverheatingRule, long>(entity => entity.Id);
		public IndexedObservableCollection<BodyUpInMotionRule, long> BodyUpInMotionRules { get; } = new IndexedObservableCollection<BodyUpInMotionRule, long>(entity => entity.Id);
		public IndexedObservableCollection<TransmissionAbuseRule, long> TransmissionAbuseRules { get; } = new IndexedObservableCollection<TransmissionAbuseRule, long>(entity => entity.Id);
		public IndexedObservableCollection<GearSelectionRule, long> GearSelectionRules { get; } = new IndexedObservableCollection<GearSelectionRule, long>(entity => entity.Id);
		public IndexedObservableCollection<ServiceBrakeRule, long> ServiceBrakeRules { get; } = new IndexedObservableCollection<ServiceBrakeRule, long>(entity => entity.Id);
		/// <summary>
		/// When a collection is added here, a matching line is needed in Update, Clear and CopyTo.
		/// Each of those methods handles the collections one by one, and nothing enumerates these
		/// properties generically.
		/// </summary>
		public IndexedObservableCollection<PayloadOverloadRule, long> PayloadOverloadRules { get; } = new IndexedObservableCollection<PayloadOverloadRule, long>(entity => entity.Id);

		/// <summary>
		/// Does nothing itself; every collection comes from its property initializer, so a new
		/// instance starts with forty-four empty collections.
		/// </summary>
		public MasterData() { }
    /// <summary>
    /// Builds and returns a new MasterData; this instance is touched only through the
    /// CopyOrAddEntity calls, and the returned object shares no collection objects with it.
    /// Example: this instance holds devices 1 and 2, and receivedMasterData holds devices 2 and 3.
    /// The result's Devices then has two entries, for Ids 2 and 3, each being the object
    /// CopyOrAddEntity returned. This instance's Devices is not cleared here, so device 1 stays
    /// cached locally but is absent from the result.
    /// </summary>
    public MasterData Update(MasterData receivedMasterData)
    {
        {
            // This looks super confusing, because it is. There are two collections involved:
            //	 1. The given MasterData object (receivedMasterData) has collections that the new masterdata object should contain.
            //			Entities from the received data must be copied to fit the local data model.
            //	 2. The MasterDataimplementation has collections of the current data, which the received date may be added to.
            // Since adding entities to a collection causes unique index checking, adding all at once leads to problems. So, we
            // need to create a new list of entities from the received data, with local entities in case they already exist.
            // Both masterdata instances contain entities from the same site posting the data, but may contain different devices.
            // Copying the local instances is very important, since masterdata contains navigable properties with other entities.
            // Devices may exist in one site, but not in another. If we used the receieved instance (which doesn't know what
            // was stored before), we would clear or break the cached masterdata of one site when updating from the other.

            // Note: If this changes, MasterData.CopyTo must be updated as well.
            
            MasterData newData = new MasterData();

            // Select is lazy, so each CopyOrAddEntity call runs while AddRange enumerates the
            // query, one received entity at a time. The received collection is only read, and an
            // empty received collection leaves the matching new collection empty.
            newData.Activities.AddRange(receivedMasterData.Activities.Select(ent => Activities.CopyOrAddEntity(ent)));
            newData.DelayCodes.AddRange(receivedMasterData.DelayCodes.Select(ent => DelayCodes.CopyOrAddEntity(ent)));
            newData.DeviceTypes.AddRange(receivedMasterData.DeviceTypes.Select(ent => DeviceTypes.CopyOrAddEntity(ent)));
            // DeviceTypes is merged on the line above and Materials just before Geofences. The
            // kinds that Device and Geofence hold references to are therefore processed before the
            // kinds that reference them.
            newData.Devices.AddRange(receivedMasterData.Devices.Select(ent => Devices.CopyOrAddEntity(ent)));
            newData.EventCodeInfos.AddRange(receivedMasterData.EventCodeInfos.Select(ent => EventCodeInfos.CopyOrAddEntity(ent)));
            newData.Materials.AddRange(receivedMasterData.Materials.Select(ent => Materials.CopyOrAddEntity(ent)));
            newData.Geofences.AddRange(receivedMasterData.Geofences.Select(ent => Geofences.CopyOrAddEntity(ent)));
            newData.LoadGroups.AddRange(receivedMasterData.LoadGroups.Select(ent => LoadGroups.CopyOrAddEntity(ent)));
            newData.Tagsets.AddRange(receivedMasterData.Tagsets.Select(ent => Tagsets.CopyOrAddEntity(ent)));
			newData.LoadGroupIIs.AddRange(receivedMasterData.LoadGroupIIs.Select(ent => LoadGroupIIs.CopyOrAddEntity(ent)));
            newData.DefectReportActions.AddRange(receivedMasterData.DefectReportActions.Select(ent => DefectReportActions.CopyOrAddEntity(ent)));
            newData.Operators.AddRange(receivedMasterData.Operators.Select(ent => Operators.CopyOrAddEntity(ent)));
            newData.OperatorMessages.AddRange(receivedMasterData.OperatorMessages.Select(ent => OperatorMessages.CopyOrAddEntity(ent)));
            newData.Shifts.AddRange(receivedMasterData.Shifts.Select(ent => Shifts.CopyOrAddEntity(ent)));
            newData.RequiredVersions.AddRange(receivedMasterData.RequiredVersions.Select(ent => RequiredVersions.CopyOrAddEntity(ent)));
            newData.PreStartChecks.AddRange(receivedMasterData.PreStartChecks.Select(ent => PreStartChecks.CopyOrAddEntity(ent)));
            newData.PreStartCheckLists.AddRange(receivedMasterData.PreStartCheckLists.Select(ent => PreStartCheckLists.CopyOrAddEntity(ent)));
            newData.PreStartCheckListRules.AddRange(receivedMasterData.PreStartCheckListRules.Select(ent => PreStartCheckListRules.CopyOrAddEntity(ent)));
            newData.SpatialModels.AddRange(receivedMasterData.SpatialModels.Select(ent => SpatialModels.CopyOrAddEntity(ent)));
            newData.FixedObjects.AddRange(receivedMasterData.FixedObjects.Select(ent => FixedObjects.CopyOrAddEntity(ent)));
            newData.VehicleDefects.AddRange(receivedMasterData.VehicleDefects.Select(ent => VehicleDefects.CopyOrAddEntity(ent)));
            // The rule collections from here to the end follow the same pattern: each received
            // rule is resolved against the local collection with the same property name and added
            // to the result's collection with that name.
            newData.ExclusionRules.AddRange(receivedMasterData.ExclusionRules.Select(ent => ExclusionRules.CopyOrAddEntity(ent)));
            newData.KeepOutRules.AddRange(receivedMasterData.KeepOutRules.Select(ent => KeepOutRules.CopyOrAddEntity(ent)));
            newData.SpeedLimitRules.AddRange(receivedMasterData.SpeedLimitRules.Select(ent => SpeedLimitRules.CopyOrAddEntity(ent)));
            newData.VehicleProtectionRules.AddRange(receivedMasterData.VehicleProtectionRules.Select(ent => VehicleProtectionRules.CopyOrAddEntity(ent)));
            newData.CommsMonitoringRules.AddRange(receivedMasterData.CommsMonitoringRules.Select(ent => CommsMonitoringRules.CopyOrAddEntity(ent)));
            newData.ActivityMapRules.AddRange(receivedMasterData.ActivityMapRules.Select(ent => ActivityMapRules.CopyOrAddEntity(ent)));
            newData.DelayCodeMapRules.AddRange(receivedMasterData.DelayCodeMapRules.Select(ent => DelayCodeMapRules.CopyOrAddEntity(ent)));
            newData.TargetPayloadRules.AddRange(receivedMasterData.TargetPayloadRules.Select(ent => TargetPayloadRules.CopyOrAddEntity(ent)));
            newData.MaterialDestinationRules.AddRange(receivedMasterData.MaterialDestinationRules.Select(ent => MaterialDestinationRules.CopyOrAddEntity(ent)));
            newData.AutoLogoffRules.AddRange(receivedMasterData.AutoLogoffRules.Select(ent => AutoLogoffRules.CopyOrAddEntity(ent)));
            newData.TimeInGeofenceRules.AddRange(receivedMasterData.TimeInGeofenceRules.Select(ent => TimeInGeofenceRules.CopyOrAddEntity(ent)));
            newData.MaterialMismatchRules.AddRange(receivedMasterData.MaterialMismatchRules.Select(ent => MaterialMismatchRules.CopyOrAddEntity(ent)));
            newData.FixedObjectProximitiRules.AddRange(receivedMasterData.FixedObjectProximitiRules.Select(ent => FixedObjectProximitiRules.CopyOrAddEntity(ent)));
            newData.ActivityDelayLogoffRules.AddRange(receivedMasterData.ActivityDelayLogoffRules.Select(ent => ActivityDelayLogoffRules.CopyOrAddEntity(ent)));
            newData.CoastingInNeutralRules.AddRange(receivedMasterData.CoastingInNeutralRules.Select(ent => CoastingInNeutralRules.CopyOrAddEntity(ent)));
            newData.EngineOverspeedRules.AddRange(receivedMasterData.EngineOverspeedRules.Select(ent => EngineOverspeedRules.CopyOrAddEntity(ent)));
            newData.EngineUnderspeedRules.AddRange(receivedMasterData.EngineUnderspeedRules.Select(ent => EngineUnderspeedRules.CopyOrAddEntity(ent)));
            newData.BrakeOverheatingRules.AddRange(receivedMasterData.BrakeOverheatingRules.Select(ent => BrakeOverheatingRules.CopyOrAddEntity(ent)));
            newData.BodyUpInMotionRules.AddRange(receivedMasterData.BodyUpInMotionRules.Select(ent => BodyUpInMotionRules.CopyOrAddEntity(ent)));
            newData.TransmissionAbuseRules.AddRange(receivedMasterData.TransmissionAbuseRules.Select(ent => TransmissionAbuseRules.CopyOrAddEntity(ent)));
            newData.GearSelectionRules.AddRange(receivedMasterData.GearSelectionRules.Select(ent => GearSelectionRules.CopyOrAddEntity(ent)));
            newData.ServiceBrakeRules.AddRange(receivedMasterData.ServiceBrakeRules.Select(ent => ServiceBrakeRules.CopyOrAddEntity(ent)));
            newData.PayloadOverloadRules.AddRange(receivedMasterData.PayloadOverloadRules.Select(ent => PayloadOverloadRules.CopyOrAddEntity(ent)));
            // Only entities present in the received data reach the result. A kind that arrives
            // empty yields an empty collection here even if this instance still holds entities of
            // that kind.
            return newData;
        }
    }

    /// <summary>
    /// Empties each of the forty-four collections in place, so the collection objects stay the
    /// same. The removed entities are not altered, and any other MasterData that received the same
    /// instances through CopyTo still holds them. The order differs from Update and CopyTo but
    /// covers the same set of collections.
    /// </summary>
    public void Clear()
		{
			Activities.Clear();
			DelayCodes.Clear();
			Devices.Clear();
			DeviceTypes.Clear();
			EventCodeInfos.Clear();
			Geofences.Clear();
			LoadGroups.Clear();
			LoadGroupIIs.Clear();
			Materials.Clear();
			Operators.Clear();
			OperatorMessages.Clear();
			Shifts.Clear();
			RequiredVersions.Clear();
			PreStartChecks.Clear();
			PreStartCheckLists.Clear();
			PreStartCheckListRules.Clear();
			SpatialModels.Clear();
			FixedObjects.Clear();
			VehicleDefects.Clear();
			Tagsets.Clear();
			DefectReportActions.Clear();
			ExclusionRules.Clear();
			KeepOutRules.Clear();
			SpeedLimitRules.Clear();
			VehicleProtectionRules.Clear();
			CommsMonitoringRules.Clear();
			ActivityMapRules.Clear();
			DelayCodeMapRules.Clear();
			TargetPayloadRules.Clear();
			MaterialDestinationRules.Clear();
			AutoLogoffRules.Clear();
			TimeInGeofenceRules.Clear();
			MaterialMismatchRules.Clear();
			FixedObjectProximitiRules.Clear();
			ActivityDelayLogoffRules.Clear();
			CoastingInNeutralRules.Clear();
			EngineOverspeedRules.Clear();
			EngineUnderspeedRules.Clear();
			BrakeOverheatingRules.Clear();
			BodyUpInMotionRules.Clear();
			TransmissionAbuseRules.Clear();
			GearSelectionRules.Clear();
			ServiceBrakeRules.Clear();
			PayloadOverloadRules.Clear();
		}

		/// <summary>
		/// Only the Geofences collection is used. Finding an existing entity or creating one for an
		/// unknown id is left to that collection's own GetOrNewEntity.
		/// </summary>
		public Geofence GetOrNewEntity(long id)
		{
			return Geofences.GetOrNewEntity(id);
		}

		/// <summary>
		/// Device.Unit calls this when its cached unit is null and the device has a non-empty name.
		/// Device resets its cached unit to null when its name or enabled state changes, so the
		/// next read of Device.Unit calls this again with the current name. The device must not be
		/// null, because its Name is read at once. The result depends on which site Root.Instance
		/// reports as active at the time of the call.
		/// </summary>
		internal Unit GetUnitOrAddNew(Device device)
		{
			// The device's name is the lookup key passed to the site. The lambda only describes
			// how to build a new Unit; whether it is invoked is decided inside
			// FindUnitOrCreateNew.
			return Root.Instance.ActiveSite.FindUnitOrCreateNew(
				device.Name,
				() => new Unit() {
				    Name = device.Name,
				    DeviceCategory = (uint)(device.DeviceType != null ? device.DeviceType.Type : (uint)Infrastructure.DeviceCategory.Unknown),
				    DeviceModel = device.Subtype
				});
		}

		/// <summary>
		/// Adds this instance's entities to the target's collections without clearing the target
		/// first, so anything already in the target stays there. The entities are added as the same
		/// object references, not copies, so after this call both MasterData objects share every
		/// entity instance. ToList snapshots each source collection before the adds start, so the
		/// loop walks a separate list rather than the observable collection itself.
		/// </summary>
		public void CopyTo(MasterData target)
		{
			//	Copy Data
			Activities.ToList().ForEach(i => target.Activities.Add(i));
			DelayCodes.ToList().ForEach(i => target.DelayCodes.Add(i));
			// Device instances are shared rather than copied, so a Unit cached on a Device through
			// Device.Unit is seen from both MasterData objects.
			Devices.ToList().ForEach(i => target.Devices.Add(i));
			DeviceTypes.ToList().ForEach(i => target.DeviceTypes.Add(i));
			EventCodeInfos.ToList().ForEach(i => target.EventCodeInfos.Add(i));
			// Geofences are added as the same objects rather than through Geofence.CopyTo. Their
			// vertex arrays and lazily built bounding boxes are therefore shared with the target
			// as well.
			Geofences.ToList().ForEach(i => target.Geofences.Add(i));
			LoadGroups.ToList().ForEach(i => target.LoadGroups.Add(i));
			LoadGroupIIs.ToList().ForEach(i => target.LoadGroupIIs.Add(i));
			Materials.ToList().ForEach(i => target.Materials.Add(i));
			Operators.ToList().ForEach(i => target.Operators.Add(i));
			OperatorMessages.ToList().ForEach(i => target.OperatorMessages.Add(i));
			Shifts.ToList().ForEach(i => target.Shifts.Add(i));
			RequiredVersions.ToList().ForEach(i => target.RequiredVersions.Add(i));
			PreStartChecks.ToList().ForEach(i => target.PreStartChecks.Add(i));
			PreStartCheckLists.ToList().ForEach(i => target.PreStartCheckLists.Add(i));
			PreStartCheckListRules.ToList().ForEach(i => target.PreStartCheckListRules.Add(i));
			SpatialModels.ToList().ForEach(i => target.SpatialModels.Add(i));
			FixedObjects.ToList().ForEach(i => target.FixedObjects.Add(i));
			VehicleDefects.ToList().ForEach(i => target.VehicleDefects.Add(i));
			Tagsets.ToList().ForEach(i => target.Tagsets.Add(i));
			DefectReportActions.ToList().ForEach(i => target.DefectReportActions.Add(i));
			ExclusionRules.ToList().ForEach(i => target.ExclusionRules.Add(i));
			KeepOutRules.ToList().ForEach(i => target.KeepOutRules.Add(i));
			SpeedLimitRules.ToList().ForEach(i => target.SpeedLimitRules.Add(i));
			VehicleProtectionRules.ToList().ForEach(i => target.VehicleProtectionRules.Add(i));
			CommsMonitoringRules.ToList().ForEach(i => target.CommsMonitoringRules.Add(i));
			ActivityMapRules.ToList().ForEach(i => target.ActivityMapRules.Add(i));
			DelayCodeMapRules.ToList().ForEach(i => target.DelayCodeMapRules.Add(i));
			TargetPayloadRules.ToList().ForEach(i => target.TargetPayloadRules.Add(i));
			MaterialDestinationRules.ToList().ForEach(i => target.MaterialDestinationRules.Add(i));
			AutoLogoffRules.ToList().ForEach(i => target.AutoLogoffRules.Add(i));
			TimeInGeofenceRules.ToList().ForEach(i => target.TimeInGeofenceRules.Add(i));
			MaterialMismatchRules.ToList().ForEach(i => target.MaterialMismatchRules.Add(i));
			FixedObjectProximitiRules.ToList().ForEach(i => target.FixedObjectProximitiRules.Add(i));
			ActivityDelayLogoffRules.ToList().ForEach(i => target.ActivityDelayLogoffRules.Add(i));
			CoastingInNeutralRules.ToList().ForEach(i => target.CoastingInNeutralRules.Add(i));
			EngineOverspeedRules.ToList().ForEach(i => target.EngineOverspeedRules.Add(i));
			EngineUnderspeedRules.ToList().ForEach(i => target.EngineUnderspeedRules.Add(i));
			BrakeOverheatingRules.ToList().ForEach(i => target.BrakeOverheatingRules.Add(i));
			BodyUpInMotionRules.ToList().ForEach(i => target.BodyUpInMotionRules.Add(i));
			TransmissionAbuseRules.ToList().ForEach(i => target.TransmissionAbuseRules.Add(i));
			GearSelectionRules.ToList().ForEach(i => target.GearSelectionRules.Add(i));
			ServiceBrakeRules.ToList().ForEach(i => target.ServiceBrakeRules.Add(i));
			PayloadOverloadRules.ToList().ForEach(i => target.PayloadOverloadRules.Add(i));
		}
	}
}
