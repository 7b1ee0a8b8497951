/*
 * Converts the program's master data between its entity form and its protocol-buffer form, one
 * list at a time, by handing each element to a translator class for its type. ToBuf flattens an
 * entity MasterData into a pbd.MasterData and merges several entity lists into the shared Tags and
 * Rules fields. ToEntity goes the other way from a MasterDataDto. It builds a fresh MasterData and
 * gives many translators the existing MasterData so they can look up current records. Neither
 * method keeps state, so the two can be called in any order.
 */
using System;
using System.Linq;
using valtaZo.PAMS.DataAccess;
using pbd = valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    /// <summary>
    /// Holds only static conversion methods and no fields, so callers use it without creating an
    /// instance.
    /// </summary>
    public class MasterDataTranslator
    {
        /// <summary>
        /// The argument must not be null, because every property initializer dereferences it right
        /// away. Empty entity lists simply leave the matching protobuf fields empty.
        /// </summary>
        public static pbd.MasterData ToBuf(MasterData masterData)
        {
            // Each nested block is a collection initializer, so the compiler calls the field's Add
            // with each projected sequence. Some names differ between the two sides:
            // OperatorMessages fills PredefinedTextMessages, PreStartCheckListRules fills
            // PreStartCheckRules, and VehicleDefects uses PredefinedDefectTranslator. Tags takes
            // LoadGroupIIs and then DefectReportActions, in that order. Rules takes all 23 rule
            // lists in the order written, geofence rules first and vehicle-monitor rules last. A
            // reader of the result can only tell the kinds apart by whatever each translated
            // element carries.
            return new pbd.MasterData()
            {
                Activities =
                {
                    masterData.Activities.Select(o => ActivityTranslator.ToBuf(o))
                },
                DelayCodes =
                {
                    masterData.DelayCodes.Select(o => DelayCodeTranslator.ToBuf(o))
                },
                Devices =
                {
                    masterData.Devices.Select(o => DeviceTranslator.ToBuf(o))
                },
                DeviceTypes =
                {
                    masterData.DeviceTypes.Select(o => DeviceTypeTranslator.ToBuf(o))
                },
                EventCodeInfos =
                {
                    masterData.EventCodeInfos.Select(o => EventCodeInfoTranslator.ToBuf(o))
                },
                Geofences =
                {
                    masterData.Geofences.Select(o => GeofenceTranslator.ToBuf(o))
                },
                LoadGroups =
                {
                    masterData.LoadGroups.Select(o => LoadGroupTranslator.ToBuf(o))
                },
                Materials =
                {
                    masterData.Materials.Select(o => MaterialTranslator.ToBuf(o))
                },
                Operators =
                {
                    masterData.Operators.Select(o => OperatorTranslator.ToBuf(o))
                },
                PredefinedTextMessages =
                {
                    masterData.OperatorMessages.Select(o => PredefinedOperatorMessageTranslator.ToBuf(o))
                },
                PreStartCheckRules =
                {
                    masterData.PreStartCheckListRules.Select(o => PreStartCheckListRuleTranslator.ToBuf(o))
                },
                PreStartCheckLists =
                {
                    masterData.PreStartCheckLists.Select(o => PreStartCheckListTranslator.ToBuf(o))
                },
                PreStartChecks =
                {
                    masterData.PreStartChecks.Select(o => PreStartCheckTranslator.ToBuf(o))
                },
                RequiredVersions =
                {
                    masterData.RequiredVersions.Select(o => RequiredVersionTranslator.ToBuf(o))
                },
                Shifts =
                {
                    masterData.Shifts.Select(o => ShiftTranslator.ToBuf(o))
                },
                SpatialModels =
                {
                    masterData.SpatialModels.Select(o => SpatialModelTranslator.ToBuf(o))
                },
                FixedObjects =
                {
                    masterData.FixedObjects.Select(o => FixedObjectTranslator.ToBuf(o))
                },
                VehicleDefects =
                {
                    masterData.VehicleDefects.Select(o => PredefinedDefectTranslator.ToBuf(o))
                },
                Tagsets =
                {
                    masterData.Tagsets.Select(o => TagsetTranslator.ToBuf(o))
                },
                Tags =
                {
                    masterData.LoadGroupIIs.Select(o => TagTranslator.ToBuf(o)),
                    masterData.DefectReportActions.Select(o => TagTranslator.ToBuf(o))
                },
                Rules =
                {
                    // Geofence Rules
                    masterData.ExclusionRules.Select(o => ExclusionRuleTranslator.ToBuf(o)),
                    masterData.KeepOutRules.Select(o => KeepOutRuleTranslator.ToBuf(o)),
                    masterData.SpeedLimitRules.Select(o => SpeedLimitRuleTranslator.ToBuf(o)),
                    masterData.VehicleProtectionRules.Select(o => VehicleProtectionRuleTranslator.ToBuf(o)),
                    masterData.CommsMonitoringRules.Select(o => CommsMonitoringRuleTranslator.ToBuf(o)),

                    // Operator Rules
                    masterData.ActivityMapRules.Select(o => ActivityMapRuleTranslator.ToBuf(o)),
                    masterData.DelayCodeMapRules.Select(o => DelayCodeMapRuleTranslator.ToBuf(o)),
                    masterData.TargetPayloadRules.Select(o => TargetPayloadRuleTranslator.ToBuf(o)),
                    masterData.MaterialDestinationRules.Select(o => MaterialDestinationRuleTranslator.ToBuf(o)),
                    masterData.AutoLogoffRules.Select(o => AutoLogoffRuleTranslator.ToBuf(o)),
                    masterData.TimeInGeofenceRules.Select(o => TimeInGeofenceRuleTranslator.ToBuf(o)),

                    // Fixed Object Rules
                    masterData.MaterialMismatchRules.Select(o => MaterialMismatchRuleTranslator.ToBuf(o)),
                    masterData.FixedObjectProximitiRules.Select(o => FixedObjectProximitiRuleTranslator.ToBuf(o)),
                    masterData.ActivityDelayLogoffRules.Select(o => ActivityDelayLogoffRuleTranslator.ToBuf(o)),

                    // Vehicle Monitor Rules
                    masterData.CoastingInNeutralRules.Select(o => CoastingInNeutralRuleTranslator.ToBuf(o)),
                    masterData.EngineOverspeedRules.Select(o => EngineOverspeedRuleTranslator.ToBuf(o)),
                    masterData.EngineUnderspeedRules.Select(o => EngineUnderspeedRuleTranslator.ToBuf(o)),
                    masterData.BrakeOverheatingRules.Select(o => BrakeOverheatingRuleTranslator.ToBuf(o)),
                    masterData.BodyUpInMotionRules.Select(o => BodyUpInMotionRuleTranslator.ToBuf(o)),
                    masterData.TransmissionAbuseRules.Select(o => TransmissionAbuseRuleTranslator.ToBuf(o)),
                    masterData.GearSelectionRules.Select(o => GearSelectionRuleTranslator.ToBuf(o)),
                    masterData.ServiceBrakeRules.Select(o => ServiceBrakeRuleTranslator.ToBuf(o)),
                    masterData.PayloadOverloadRules.Select(o => PayloadOverloadRuleTranslator.ToBuf(o)),
                }
            };
        }
        
        /// <summary>
        /// Reads from a MasterDataDto, not from the protobuf type that ToBuf produces, so the two
        /// methods are not strict inverses. The masterData argument serves only as a source that
        /// translators read from. The result is a separate new instance, and timeZone is used only
        /// when converting shifts.
        /// </summary>
        public static MasterData ToEntity(MasterDataDto masterDataDto, MasterData masterData, TimeZoneInfo timeZone)
        {
            // Results go into this new object, while every translator that needs existing records
            // receives masterData rather than retval. Lookups therefore see the state from before
            // the call, and the order of the statements below does not change what they find.
            MasterData retval = new MasterData();

            // Activities, DelayCodes, Materials, Geofences, LoadGroups and VehicleDefects hand
            // their translator the matching existing list. Devices, RequiredVersions, the
            // pre-start types, FixedObjects and the rule types hand over the whole masterData.
            retval.Activities.CopyOrAddRange(masterDataDto.Activities.Select(dto => ActivityTranslator.ToEntity(dto, masterData.Activities)));
            retval.DelayCodes.CopyOrAddRange(masterDataDto.DelayCodes.Select(dto => DelayCodeTranslator.ToEntity(dto, masterData.DelayCodes)));
            // DeviceTypes, EventCodeInfos, Operators, OperatorMessages, SpatialModels and Tagsets
            // convert each DTO on its own, without reading the existing data.
            retval.DeviceTypes.CopyOrAddRange(masterDataDto.DeviceTypes.Select(dto => DeviceTypeTranslator.ToEntity(dto)));
            // Devices comes after DeviceTypes in the code, but this translator is given
            // masterData, not retval. Any device-type lookup therefore uses the previous device
            // types, not the ones just converted.
            retval.Devices.CopyOrAddRange(masterDataDto.Devices.Select(dto => DeviceTranslator.ToEntity(dto, masterData)));
            retval.EventCodeInfos.CopyOrAddRange(masterDataDto.EventCodeInfos.Select(dto => EventCodeInfoTranslator.ToEntity(dto)));
            retval.Materials.CopyOrAddRange(masterDataDto.Materials.Select(dto => MaterialTranslator.ToEntity(dto, masterData.Materials)));
            // GeofenceTranslator receives both the whole masterData and its Geofences list as
            // separate arguments.
            retval.Geofences.CopyOrAddRange(masterDataDto.Geofences.Select(dto => GeofenceTranslator.ToEntity(dto, masterData, masterData.Geofences)));
            retval.LoadGroups.CopyOrAddRange(masterDataDto.LoadGroups.Select(dto => LoadGroupTranslator.ToEntity(dto, masterData.LoadGroups)));
            retval.Operators.CopyOrAddRange(masterDataDto.Operators.Select(dto => OperatorTranslator.ToEntity(dto)));
            // The DTO list for operator messages is named PredefinedTxts, while the entity list is
            // OperatorMessages.
            retval.OperatorMessages.CopyOrAddRange(masterDataDto.PredefinedTxts.Select(dto => PredefinedOperatorMessageTranslator.ToEntity(dto)));
            // Only shift conversion takes the timeZone argument, so the other translators do not
            // depend on it.
            retval.Shifts.CopyOrAddRange(masterDataDto.Shifts.Select(dto => ShiftTranslator.ToEntity(dto, timeZone)));
            retval.RequiredVersions.CopyOrAddRange(masterDataDto.RequiredVersions.Select(dto => RequiredVersionTranslator.ToEntity(dto, masterData)));
            retval.PreStartChecks.CopyOrAddRange(masterDataDto.PreStartChecks.Select(dto => PreStartCheckTranslator.ToEntity(dto, masterData)));
            retval.PreStartCheckLists.CopyOrAddRange(masterDataDto.PreStartCheckLists.Select(dto => PreStartCheckListTranslator.ToEntity(dto, masterData)));
            retval.PreStartCheckListRules.CopyOrAddRange(masterDataDto.PreStartCheckListRules.Select(dto => PreStartCheckListRuleTranslator.ToEntity(dto, masterData)));
            retval.SpatialModels.CopyOrAddRange(masterDataDto.SpatialModels.Select(dto => SpatialModelTranslator.ToEntity(dto)));
            retval.FixedObjects.CopyOrAddRange(masterDataDto.FixedObjects.Select(dto => FixedObjectTranslator.ToEntity(dto, masterData)));
            // Vehicle defects go through PredefinedDefectTranslator with the existing
            // VehicleDefects list, matching the translator that ToBuf uses.
            retval.VehicleDefects.CopyOrAddRange(masterDataDto.VehicleDefects.Select(dto => PredefinedDefectTranslator.ToEntity(dto, masterData.VehicleDefects)));
            retval.Tagsets.CopyOrAddRange(masterDataDto.Tagsets.Select(dto => TagsetTranslator.ToEntity(dto)));
            // The single DTO Tags list is split by TagSetId. Tags with id 2 become LoadGroupIIs
            // through ToLoadGroupII, and the next statement takes id 3. A tag with any other
            // TagSetId matches neither filter and is dropped from the result.
            retval.LoadGroupIIs.CopyOrAddRange(masterDataDto.Tags.Where(t => t.TagSetId == 2).
                                               Select(dto => TagTranslator.ToLoadGroupII(dto, masterData.LoadGroupIIs)));
            // Unlike the id-2 branch, this call passes both masterData and its DefectReportActions
            // list to TagTranslator.ToEntity.
            retval.DefectReportActions.CopyOrAddRange(masterDataDto.Tags.Where(t => t.TagSetId == 3).
                                                      Select(dto => TagTranslator.ToEntity(dto, masterData, masterData.DefectReportActions)));

            // Geofence Rule
            retval.ExclusionRules.CopyOrAddRange(masterDataDto.ExclusionRules.Select(dto => ExclusionRuleTranslator.ToEntity(dto, masterData)));
            // Each rule list below converts its DTOs with the whole existing masterData, unlike
            // ToBuf, where all rule kinds share one Rules field. Here every kind keeps its own
            // typed entity list.
            retval.KeepOutRules.CopyOrAddRange(masterDataDto.KeepOutRules.Select(dto => KeepOutRuleTranslator.ToEntity(dto, masterData)));
            retval.SpeedLimitRules.CopyOrAddRange(masterDataDto.SpeedLimitRules.Select(dto => SpeedLimitRuleTranslator.ToEntity(dto, masterData)));
            retval.VehicleProtectionRules.CopyOrAddRange(masterDataDto.VehicleProtectionRules.Select(dto => VehicleProtectionRuleTranslator.ToEntity(dto, masterData)));
            retval.CommsMonitoringRules.CopyOrAddRange(masterDataDto.CommsMonitoringRules.Select(dto => CommsMonitoringRuleTranslator.ToEntity(dto, masterData)));

            // Operator Rule
            retval.ActivityMapRules.CopyOrAddRange(masterDataDto.ActivityMap.Select(dto => ActivityMapRuleTranslator.ToEntity(dto, masterData)));
            // ActivityMap and DelayCodeMap are the DTO names for the lists that become
            // ActivityMapRules and DelayCodeMapRules.
            retval.DelayCodeMapRules.CopyOrAddRange(masterDataDto.DelayCodeMap.Select(dto => DelayCodeMapRuleTranslator.ToEntity(dto, masterData)));
            retval.TargetPayloadRules.CopyOrAddRange(masterDataDto.TargetPayloadRules.Select(dto => TargetPayloadRuleTranslator.ToEntity(dto, masterData)));
            retval.MaterialDestinationRules.CopyOrAddRange(masterDataDto.MaterialDestinationRules.Select(dto => MaterialDestinationRuleTranslator.ToEntity(dto, masterData)));
            retval.AutoLogoffRules.CopyOrAddRange(masterDataDto.AutoLogoffRules.Select(dto => AutoLogoffRuleTranslator.ToEntity(dto, masterData)));
            retval.TimeInGeofenceRules.CopyOrAddRange(masterDataDto.TimeInGeofenceRules.Select(dto => TimeInGeofenceRuleTranslator.ToEntity(dto, masterData)));

            // Fixed Object Rule
            retval.MaterialMismatchRules.CopyOrAddRange(masterDataDto.MaterialMismatchRules.Select(dto => MaterialMismatchRuleTranslator.ToEntity(dto, masterData)));
            // FixedObjectProximitiRules keeps the same spelling on the DTO, the entity and the
            // translator, so a rename must change all three together.
            retval.FixedObjectProximitiRules.CopyOrAddRange(masterDataDto.FixedObjectProximitiRules.Select(dto => FixedObjectProximitiRuleTranslator.ToEntity(dto, masterData)));
            retval.ActivityDelayLogoffRules.CopyOrAddRange(masterDataDto.ActivityDelayLogoffRules.Select(dto => ActivityDelayLogoffRuleTranslator.ToEntity(dto, masterData)));

            // Vehicle Monitor Rule
            retval.CoastingInNeutralRules.CopyOrAddRange(masterDataDto.CoastingInNeutralRules.Select(dto => CoastingInNeutralRuleTranslator.ToEntity(dto, masterData)));
            // The vehicle-monitor rules follow the same pattern, so a new rule kind needs a line
            // here and a matching entry in the Rules block of ToBuf.
            retval.EngineOverspeedRules.CopyOrAddRange(masterDataDto.EngineOverspeedRules.Select(dto => EngineOverspeedRuleTranslator.ToEntity(dto, masterData)));
            retval.EngineUnderspeedRules.CopyOrAddRange(masterDataDto.EngineUnderspeedRules.Select(dto => EngineUnderspeedRuleTranslator.ToEntity(dto, masterData)));
            retval.BrakeOverheatingRules.CopyOrAddRange(masterDataDto.BrakeOverheatingRules.Select(dto => BrakeOverheatingRuleTranslator.ToEntity(dto, masterData)));
            retval.BodyUpInMotionRules.CopyOrAddRange(masterDataDto.BodyUpInMotionRules.Select(dto => BodyUpInMotionRuleTranslator.ToEntity(dto, masterData)));
            retval.TransmissionAbuseRules.CopyOrAddRange(masterDataDto.TransmissionAbuseRules.Select(dto => TransmissionAbuseRuleTranslator.ToEntity(dto, masterData)));
            retval.GearSelectionRules.CopyOrAddRange(masterDataDto.GearSelectionRules.Select(dto => GearSelectionRuleTranslator.ToEntity(dto, masterData)));
            retval.ServiceBrakeRules.CopyOrAddRange(masterDataDto.ServiceBrakeRules.Select(dto => ServiceBrakeRuleTranslator.ToEntity(dto, masterData)));
            retval.PayloadOverloadRules.CopyOrAddRange(masterDataDto.PayloadOverloadRules.Select(dto => PayloadOverloadRuleTranslator.ToEntity(dto, masterData)));

            // Returns the newly built object, and the masterData passed in is never assigned to in
            // this method.
            return retval;
        }
    }
}
