using System;
using System.Collections.Generic;

namespace valtaZo.PAMS.DataAccess
{
    public delegate void GetListCompletedEventHandler<T>(object sender, GetListCompletedEventArgs<T> e);

#pragma warning disable 1591
    public enum AccessLevel : byte
    {
        Undefined = 0,
        View = 0x01,
        Edit = 0x02,
        Deny = 0x64,
    }

    public enum EventCategory
    {
        RoadCondition,
        Proximiti,
        ProximityGpsIncident = Proximiti,
        Other
    }

    public enum EventType
    {
        Information,
        Maintenance,
        Other
    }

    public enum DefectReportStatus
    {
        Unknown = 0,

        /// <summary>
        /// The message has been posted to the server from its initial source device.
        /// </summary>
        Pending,

        /// <summary>
        /// The message is being forwarded to its destination.
        /// </summary>
        AcceptedForDelivery,

        /// <summary>
        /// The message has been successfuly delivered to one or more destinations.
        /// </summary>
        Delivered,

        /// <summary>
        /// Indicates one or more recipients have read the message.
        /// </summary>
        Read,

        /// <summary>
        /// Indicates the message has been cancelled.
        /// </summary>
        Cancelled,

        /// <summary>
        /// Indicates that the server gave up delivering the message to one or more of the recipents
        /// after several retries, over the maximum retry interval. When combined with 'Read', this
        /// does not indicate 100% success.
        /// </summary>
        DeliveryTimeout,

        /// <summary>
        /// Indicates the message has encountered an error. Delivery is abandoned.
        /// </summary>
        Error,

        Assigned = 20,

        InProgress = 21,

        Completed = 22,

        // Names of the defect workflow the defect report editor uses; the first five share the meaning of a
        // status above.
        Undefined = Unknown,
        Reported = Pending,
        NotYetFixedOpenAssigned = Assigned,
        InMaintenance = InProgress,
        DefectProtectedOk = Completed,
        NotYetFixedOpen = 30,
        NotYetFixedOpenCustomerNotified = 31,
        Reopened = 32,
        FixedClosed = 33,
        ClosedNotFixedSafe = 34,
        ClosedNotFixedNotSafe = 35,
    }

    /// <summary>
    /// Defines a judge level type rule used to control the logout of an operator based upon the activity being performed,
    /// and the time the activity is being performed.
    /// </summary>
    public enum AutoLogoffRuleType
    {
        /// <summary>
        /// No logout occurs if the operator is generating 'productive' values, but they can be logged-off if not.
        /// </summary>
        Utilisation

        /// <summary>
        /// At a specified time, the operator is always logged off regardless of whether they are still operating equipment or not.
        /// </summary>
        , EndOfShift

        , Conventional = Utilisation

        , Trolley = EndOfShift
    }

    [Flags]
    public enum DozerPushCycleFlags
    {
        None = 0x00,

        /// <summary>
        /// Indicates the dozer was already moving forwards at the time the cycle was opened. Dozers almost always
        /// come to a near stop when starting a new cycle, but no check is performed to ensure this actually
        /// occurs. This flag exists because fast-moving dozers are capable of attaining such a shallow angle
        /// toward the stockpile that the lesser slope of the blade's front edge is equal to or greater than the 
        /// machine's stationary blade angle. In these cases 'PreviousBladePose' didn't finish where the dozer
        /// stopped while reversing, meaning the machine has contacted the blade with the floor before the 
        /// current cycle began, resulting in a much deeper slice cutting angle than usual.
        /// </summary>
        StartMissed = 0x0001,
    }

    public enum AccessCode
    {
        None = 0,

        Data_DefectReports = 1001,

        Data_TruckCycles = 1002,

        Data_LoaderCycles = 1003,

        Data_DozerCycles = 1004,

        Data_Events = 1005,

        Data_Timeline = 1006,

        Data_Messages = 1007,

        Data_LiveParameters = 1008,

        MasterData_Activities = 2001,

        MasterData_Crews = 2002,

        MasterData_Defects = 2003,

        MasterData_DelayCodes = 2004,

        MasterData_Devices = 2005,

        MasterData_EventCodes = 2006,

        MasterData_Geofences = 2007,

        MasterData_Materials = 2008,

        MasterData_Operators = 2009,

        MasterData_PreStart = 2010,

        MasterData_Rules = 2011,

        MasterData_Shifts = 2012,

        MasterData_Tags = 2013,

        MasterData_TagSets = 2014,

        MasterData_TargetTemplates = 2015,

        MasterData_DowntimeTemplates = 2016,

        MasterData_SpatialModels = 2017,

        MasterData_TimeUsage = 2018,

        MasterData_Vendors = 2019,

        MasterData_Perform = 2020,

        ShiftManager_Crews = 3001,

        ShiftManager_Targets = 3002,

        ShiftManager_Downtime = 3003,

        Server_Status = 4001,

        ServerAdmin_Database = 5001,

        ServerAdmin_Log = 5002,

        ServerAdmin_Security = 5003,

        ServerAdmin_Server = 5004,

        ServerAdmin_Site = 5005,

        ServerAdmin_Users = 5006,

        // Permission names the server's login sends.
        Assets = 6001,
        ScheduledActivity = 6002,
        Operators = 6003,
        Materials = 6004,
        DelayCodes = 6005,
        Geofences = 6006,
        DecAccuracyProfiles = 6007,
        DecGeneralSettings = 6008,

        VibrationSummary = 7001,
        Activity = 7002,
        SpeedSummary = 7003,
        ThermalSummary = 7004,
        BucketData = 7005,
        Utilization = 7006,
        Status = 7007,
        DelayCode = 7008,
        Material = 7009,
        Operator_Op = 7010,
        BlastFrontHaulSpread = 7011,
        BlastPreCheck = 7012,
        BlastSummary = 7013,
        CycleTimeProductivity = 7014,
        Diagnostic = 7015,
        ReconciliationAnomalies = 7016,
        EquipmentUtilization = 7017,
        FuelConsumption = 7018,
        Geofence = 7019,
        HaulCycleAnomaly = 7020,
        HaulCycle = 7021,

        DispatchMetrics = 8001,
        WorkflowStatus = 8002,
        DispatchPlanSummary = 8003,
        AnomalyDetection = 8004,

        Synchronization = 9001,
        Map = 9002,
        System = 9003,

        // Names the editors use for the permission of the list they edit.
        P_1001 = Data_DefectReports,
        ShowLoadCycleEditor = Data_TruckCycles,
        EventHistoryEditor = Data_Events,
        EditVehicleDefects = MasterData_Defects,
        EditDefectReportActions = MasterData_Defects,
        ServerShiftsActivitiesEdit = MasterData_Shifts,
        PreStartChecksEditor = MasterData_PreStart,
        EditPreStartCheckListRules = MasterData_PreStart,
        MasterData_Edit = MasterData_Rules,
        PAMSObjectRulesGeneralCommands = MasterData_Rules,
        PAMSServerBrakeOverheatingRulesEditorAccessCode = MasterData_Rules,
        bodyupinmotion_editor = MasterData_Rules,
        geoservertransmissionabuse = MasterData_Rules,
        PayloadOverloadRules = MasterData_Rules,
        MaterialMismatchRulesEditor = MasterData_Rules,
        EditMaterialDestinationRules = MasterData_Rules,
        ServerDevicesEdit = Assets,
        ServerOperatorsEdit = Operators,
        CanAccessMaterialsEditor = Materials,
        CanAccessDelayCodeEditor = DelayCodes,
        EditDelayCodes = DelayCodes,
        EditGeofences = Geofences,
        Load_Group = 6101,
        LoadGroups2 = 6102,
    }

    public interface IDataService
    {
        void Login(SessionToken token);

        void CommitEntities(SessionToken token, IEnumerable<ModifiableDataEntityBase> entities);

        void CommitEntities(SessionToken token, IEnumerable<IUpdateable> entities);

        void CommitEntities(SessionToken token, IEnumerable<ListEntityBase> entities);

        IEnumerable<DefectReport> GetActiveDefectReports(SessionToken token);

        IEnumerable<PamsEvent> GetActiveEvents(SessionToken token);

        IEnumerable<Activity> GetActivities(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<ActivityMapRule> GetActivityMapRules(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<AutoLogoffRule> GetAutoLogoffRules(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<CommsMonitoringRule> GetCommsMonitoringRules(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<DelayCodeMapRule> GetDelayCodeMapRules(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<DelayCode> GetDelayCodes(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<Device> GetDevices(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<DeviceType> GetDeviceTypes(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<EventCodeInfo> GetEventCodes(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<DozerPushCycle> GetDozerPushCycles(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince);

        IEnumerable<DozerPushCycle> GetDozerPushCycles(SessionToken token, int? deviceId, long id, int count);

        IEnumerable<PamsEvent> GetEvents(SessionToken token, int? deviceId, long id, int count);

        IEnumerable<PamsEvent> GetEvents(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince);

        IEnumerable<ExclusionRule> GetExclusionRules(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<FixedObjectProximitiRule> GetFixedObjectProximityRules(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<FixedObject> GetFixedObstacle(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<Geofence> GetGeofences(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<KeepOutRule> GetKeepOutRules(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<LoadGroup> GetLoadGroups(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        MasterDataDto GetMasterData(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<MaterialDestinationRule> GetMaterialDestinationRules(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<MaterialMismatchRule> GetMaterialMismatchRules(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<Material> GetMaterials(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<PamsOperator> GetOperators(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<ParameterCode> GetParameterCodes(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<ParameterValue> GetParameterValues(SessionToken token, IEnumerable<UInt32> parameterIds, DateTime? modifiedSince);

        IEnumerable<ParameterValue> GetParameterValues(SessionToken token, int? deviceId, IEnumerable<UInt32> parameterIds, long id, int count);

        IEnumerable<ParameterValue> GetParameterValues(SessionToken token, int? deviceId, IEnumerable<UInt32> parameterIds, DateTime? startTime, DateTime? endTime, long? id);

        IEnumerable<PlantManagerCycle> GetPlantManagerCycles(SessionToken token, int? deviceId, long id, int count);

        IEnumerable<PlantManagerCycle> GetPlantManagerCycles(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince);

        IEnumerable<GnssPosition> GetPositions(SessionToken token, int? deviceId, long id, int count);

        IEnumerable<GnssPosition> GetPositions(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, long? id);

        IEnumerable<PredefinedTextMessage> GetPredefinedMessages(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<ServiceMeterReading> GetServiceMeterReadings(SessionToken token, int? deviceId, long id, int count);

        IEnumerable<ServiceMeterReading> GetServiceMeterReadings(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, long? id);

        IEnumerable<ServiceMeterReading> GetServiceMeterReadings(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince);

        IEnumerable<Shift> GetShifts(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<SpatialModel> GetSpatialModels(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<SpeedLimitRule> GetSpeedLimitRules(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<TargetPayloadRule> GetTargetPayloadRules(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<TextMessage> GetTextMessages(SessionToken token, int? deviceId, long id, int count);

        IEnumerable<TextMessage> GetTextMessages(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince);

        IEnumerable<TimedStatus> GetTimedStatus(SessionToken token, int? deviceId, long id, int count);

        IEnumerable<TimedStatus> GetTimedStatus(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince);

        IEnumerable<TimeInGeofenceRule> GetTimeInGeofenceRules(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<TruckLoadCycle> GetTruckLoadCycles(SessionToken token, int? deviceId, long id, int count);

        IEnumerable<TruckLoadCycle> GetTruckLoadCycles(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince);

        IEnumerable<LoaderLoadCycle> GetLoaderLoadCycles(SessionToken token, int? deviceId, long id, int count);

        IEnumerable<LoaderLoadCycle> GetLoaderLoadCycles(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince);
        
        IEnumerable<PredefinedDefect> GetPredefinedDefects(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<VehicleProtectionRule> GetVehicleProtectionRules(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<SoftwareVersion> GetVersions(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<DefectReport> GetDefectReports(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince);

        IEnumerable<DefectReport> GetDefectReports(SessionToken token, int? deviceId, long id, int count);

        IEnumerable<PreStartCheck> GetPreStartChecks(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<PreStartCheckList> GetPreStartCheckLists(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<PreStartCheckListRule> GetPreStartCheckListRules(SessionToken token, ListFilter listFilter, DateTime? modifiedSince);

        IEnumerable<MachinePose> GetMachinePose(SessionToken token, int? deviceId, long id, int count);

        IEnumerable<MachinePose> GetMachinePoseHistory(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, long? id);
    }
#pragma warning restore 1591
}
