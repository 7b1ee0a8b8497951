/*
 * Holds one snapshot of master data, with every entity list and rule list as its own settable
 * array. Modified gives the newest UtcLastModified across all arrays. It scans for that value on
 * first read through the UpdateModified overloads and caches the result, unless a value was
 * assigned before that read. AsEnumerable joins all arrays into one sequence of MasterEntityBase,
 * in the same order as the scan.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valtaZo.PAMS.DataAccess
{
    public sealed class MasterDataDto
    {
        /// <summary>
        /// Cached newest modification time. Null means no scan has found a time yet, or none has
        /// been assigned.
        /// </summary>
        DateTime? _modified;

        public Activity[] Activities { get; set; }
        public DelayCode[] DelayCodes { get; set; }
        public Device[] Devices { get; set; }
        public DeviceType[] DeviceTypes { get; set; }
        public EventCodeInfo[] EventCodeInfos { get; set; }
        public Geofence[] Geofences { get; set; }
        public LoadGroup[] LoadGroups { get; set; }
        public Material[] Materials { get; set; }
        public PamsOperator[] Operators { get; set; }
        public PredefinedTextMessage[] PredefinedTxts { get; set; }
        public Shift[] Shifts { get; set; }
        public RequiredVersion[] RequiredVersions { get; set; }
        public PreStartCheck[] PreStartChecks { get; set; }
        public PreStartCheckList[] PreStartCheckLists { get; set; }
        public PreStartCheckListRule[] PreStartCheckListRules { get; set; }
        public SpatialModel[] SpatialModels { get; set; }
        public FixedObject[] FixedObjects { get; set; }
        public PredefinedDefect[] VehicleDefects { get; set; }
        public Tagset[] Tagsets { get; set; }
        public Tag[] Tags { get; set; }
        public ExclusionRule[] ExclusionRules { get; set; }
        public KeepOutRule[] KeepOutRules { get; set; }
        public SpeedLimitRule[] SpeedLimitRules { get; set; }
        public VehicleProtectionRule[] VehicleProtectionRules { get; set; }
        public CommsMonitoringRule[] CommsMonitoringRules { get; set; }
        public ActivityMapRule[] ActivityMap { get; set; }
        public DelayCodeMapRule[] DelayCodeMap { get; set; }
        public TargetPayloadRule[] TargetPayloadRules { get; set; }
        public MaterialDestinationRule[] MaterialDestinationRules { get; set; }
        public AutoLogoffRule[] AutoLogoffRules { get; set; }
        public TimeInGeofenceRule[] TimeInGeofenceRules { get; set; }
        public MaterialMismatchRule[] MaterialMismatchRules { get; set; }
        public FixedObjectProximitiRule[] FixedObjectProximitiRules { get; set; }
        public ActivityDelayLogoffRule[] ActivityDelayLogoffRules { get; set; }
        public CoastingInNeutralRule[] CoastingInNeutralRules { get; set; }
        public EngineOverspeedRule[] EngineOverspeedRules { get; set; }
        public EngineUnderspeedRule[] EngineUnderspeedRules { get; set; }
        public BrakeOverheatingRule[] BrakeOverheatingRules { get; set; }
        public BodyUpInMotionRule[] BodyUpInMotionRules { get; set; }
        public TransmissionAbuseRule[] TransmissionAbuseRules { get; set; }
        public GearSelectionRule[] GearSelectionRules { get; set; }
        public ServiceBrakeRule[] ServiceBrakeRules { get; set; }
        public PayloadOverloadRule[] PayloadOverloadRules { get; set; }

        public DateTime? Modified
        {
            get
            {
                // The scan runs only while nothing is cached. Once a value is cached it is not
                // recomputed, even if the arrays are replaced later.
                if(!_modified.HasValue)
                {

                    // Each call binds to the overload that matches the array's element type at
                    // compile time. The order of calls does not matter, because each call only
                    // raises the cached value. Example: if the newest Activity is 10:00 and the
                    // newest Device is 12:00, the result is 12:00 whichever array is scanned
                    // first.
                    UpdateModified(Activities);
                    UpdateModified(DelayCodes);
                    UpdateModified(Devices);
                    UpdateModified(DeviceTypes);
                    UpdateModified(EventCodeInfos);
                    UpdateModified(Geofences);
                    UpdateModified(LoadGroups);
                    UpdateModified(Materials);
                    UpdateModified(Operators);
                    UpdateModified(PredefinedTxts);
                    UpdateModified(Shifts);
                    UpdateModified(RequiredVersions);
                    UpdateModified(PreStartChecks);
                    UpdateModified(PreStartCheckLists);
                    UpdateModified(PreStartCheckListRules);
                    UpdateModified(SpatialModels);
                    UpdateModified(FixedObjects);
                    UpdateModified(VehicleDefects);
                    UpdateModified(Tagsets);
                    UpdateModified(Tags);
                    UpdateModified(ExclusionRules);
                    UpdateModified(KeepOutRules);
                    UpdateModified(SpeedLimitRules);
                    UpdateModified(VehicleProtectionRules);
                    UpdateModified(CommsMonitoringRules);
                    UpdateModified(ActivityMap);
                    UpdateModified(DelayCodeMap);
                    UpdateModified(TargetPayloadRules);
                    UpdateModified(MaterialDestinationRules);
                    UpdateModified(AutoLogoffRules);
                    UpdateModified(TimeInGeofenceRules);
                    UpdateModified(MaterialMismatchRules);
                    UpdateModified(FixedObjectProximitiRules);
                    UpdateModified(ActivityDelayLogoffRules);
                    UpdateModified(CoastingInNeutralRules);
                    UpdateModified(EngineOverspeedRules);
                    UpdateModified(EngineUnderspeedRules);
                    UpdateModified(BrakeOverheatingRules);
                    UpdateModified(BodyUpInMotionRules);
                    UpdateModified(TransmissionAbuseRules);
                    UpdateModified(GearSelectionRules);
                    UpdateModified(ServiceBrakeRules);
                    UpdateModified(PayloadOverloadRules);
                }

                // Stays null when every array is null or empty or no entity has a UtcLastModified.
                // A null result is scanned again on the next read.
                return _modified;
            }
            set
            {
                // A non-null value skips the scan from then on. Assigning null makes the next read
                // scan from scratch.
                _modified = value;
            }
        }

        public IEnumerable<MasterEntityBase> AsEnumerable()
        {
            // Cast lifts the first array to MasterEntityBase, so the other arrays join through
            // IEnumerable covariance. Unlike the Modified scan, this needs every array to be
            // non-null, because Cast and Concat throw on a null source when called. The arrays'
            // contents are read only when the result is enumerated.
            return Activities.Cast<MasterEntityBase>()
                .Concat(DelayCodes)
                .Concat(Devices)
                .Concat(DeviceTypes)
                .Concat(EventCodeInfos)
                .Concat(Geofences)
                .Concat(LoadGroups)
                .Concat(Materials)
                .Concat(Operators)
                .Concat(PredefinedTxts)
                .Concat(Shifts)
                .Concat(RequiredVersions)
                .Concat(PreStartChecks)
                .Concat(PreStartCheckLists)
                .Concat(PreStartCheckListRules)
                .Concat(SpatialModels)
                .Concat(FixedObjects)
                .Concat(VehicleDefects)
                .Concat(Tagsets)
                .Concat(Tags)
                .Concat(ExclusionRules)
                .Concat(KeepOutRules)
                .Concat(SpeedLimitRules)
                .Concat(VehicleProtectionRules)
                .Concat(CommsMonitoringRules)
                .Concat(ActivityMap)
                .Concat(DelayCodeMap)
                .Concat(TargetPayloadRules)
                .Concat(MaterialDestinationRules)
                .Concat(AutoLogoffRules)
                .Concat(TimeInGeofenceRules)
                .Concat(MaterialMismatchRules)
                .Concat(FixedObjectProximitiRules)
                .Concat(ActivityDelayLogoffRules)
                .Concat(CoastingInNeutralRules)
                .Concat(EngineOverspeedRules)
                .Concat(EngineUnderspeedRules)
                .Concat(BrakeOverheatingRules)
                .Concat(BodyUpInMotionRules)
                .Concat(TransmissionAbuseRules)
                .Concat(GearSelectionRules)
                .Concat(ServiceBrakeRules)
                .Concat(PayloadOverloadRules);
        }

        /// <summary>
        /// Raises _modified to the newest UtcLastModified in the sequence. A null sequence and
        /// entries without a time are skipped.
        /// </summary>
        void UpdateModified(IEnumerable<MasterEntityBase> dtos)
        {
            if(dtos != null)
            {
                foreach(var item in dtos)
                {
                    // An empty cache compares as DataEntityBase.UtcMinValue, so the first timed
                    // entry after it wins. The test is strictly greater, so an equal time leaves
                    // the cached value as it is.
                    if(item.UtcLastModified.HasValue && item.UtcLastModified.Value > _modified.GetValueOrDefault(DataEntityBase.UtcMinValue))
                    {
                        _modified = item.UtcLastModified;
                    }
                }
            }
        }

        /// <summary>
        /// Same scan as the MasterEntityBase overload, for list entities.
        /// </summary>
        void UpdateModified(IEnumerable<ListEntityBase> dtos)
        {
            if(dtos != null)
            {
                foreach(var item in dtos)
                {
                    if(item.UtcLastModified.HasValue && item.UtcLastModified.Value > _modified.GetValueOrDefault(DataEntityBase.UtcMinValue))
                    {
                        _modified = item.UtcLastModified;
                    }
                }
            }
        }

        /// <summary>
        /// Same scan again, for raw Rule records.
        /// </summary>
        void UpdateModified(IEnumerable<Rule> dtos)
        {
            if(dtos != null)
            {
                foreach(var item in dtos)
                {
                    if(item.UtcLastModified.HasValue && item.UtcLastModified.Value > _modified.GetValueOrDefault(DataEntityBase.UtcMinValue))
                    {
                        _modified = item.UtcLastModified;
                    }
                }
            }
        }
    }
}
