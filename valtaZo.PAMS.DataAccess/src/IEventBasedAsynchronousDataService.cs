/*
 * Declares an event-based asynchronous data API: each XxxAsync method takes a SessionToken and a
 * caller-chosen userState object and returns nothing. Its result list arrives later through the
 * paired Completed event, typed by GetListCompletedEventHandler<T> for the record type. One event
 * serves every call of its method, so a handler is attached before calling, and userState is the
 * caller's own object for each request. Most history queries narrow by optional device and time
 * range, plus either a modifiedSince time or a long id.
 */
using System;
using System.Collections.Generic;

namespace valtaZo.PAMS.DataAccess
{
public interface IEventBasedAsynchronousDataService : IDataService
{
    #region Methods

    void GetDozerPushCyclesAsync(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince, object userState);
    event GetListCompletedEventHandler<DozerPushCycle> GetDozerPushCyclesCompleted;

    void GetEventsAsync(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince, object userState);
    event GetListCompletedEventHandler<PamsEvent> GetEventsCompleted;

    /// <summary>
    /// Live queries take no device or time arguments, and each has its own Completed event,
    /// separate from the history event of the same record type (PamsEvent here, DefectReport next).
    /// </summary>
    void GetLiveEventsAsync(SessionToken token, object userState);
    event GetListCompletedEventHandler<PamsEvent> GetLiveEventsCompleted;

    void GetLiveDefectReportsAsync(SessionToken token, object userState);
    event GetListCompletedEventHandler<DefectReport> GetLiveDefectReportsCompleted;

    /// <summary>
    /// Unlike the other live queries, this one also takes an array of uint parameter ids and a
    /// modifiedSince time.
    /// </summary>
    void GetLiveParametersAsync(SessionToken token, uint[] pids, DateTime? modifiedSince, object userState);
    event GetListCompletedEventHandler<ParameterValue> GetLiveParametersCompleted;

    /// <summary>
    /// In ListFilter, Any, NoFilter, ModifiedOnly and CurrentStateAndRevision are all the value 0,
    /// so the callee cannot tell them apart.
    /// </summary>
    void GetMasterDataAsync(SessionToken token, ListFilter listFilter, DateTime? modifiedSince, object userState);
    event GetListCompletedEventHandler<MasterDataDto> GetMasterDataCompleted;

    void GetOperatorTxtHistoryAsync(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince, object userState);
    event GetListCompletedEventHandler<TextMessage> GetOperatorTxtHistoryCompleted;

    void GetPlantManagerCycleHistoryAsync(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince, object userState);
    event GetListCompletedEventHandler<PlantManagerCycle> GetPlantManagerCycleHistoryCompleted;

    /// <summary>
    /// Results come through GetPositionHistoryCompleted, the only GnssPosition event; this and the
    /// other long? id queries take an id in place of modifiedSince.
    /// </summary>
    void GetPositionsAsync(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, long? id, object userState);
    event GetListCompletedEventHandler<GnssPosition> GetPositionHistoryCompleted;

    /// <summary>
    /// The two overloads differ only in the sixth parameter, long? id or DateTime? modifiedSince,
    /// so a bare null literal there matches both and must be cast, e.g. (long?)null; both report
    /// through GetServiceMeterHistoryCompleted.
    /// </summary>
    void GetServiceMeterHistoryAsync(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, long? id, object userState);
    void GetServiceMeterHistoryAsync(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince, object userState);
    event GetListCompletedEventHandler<ServiceMeterReading> GetServiceMeterHistoryCompleted;

    void GetTimedStatusHistoryAsync(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince, object userState);
    event GetListCompletedEventHandler<TimedStatus> GetTimedStatusHistoryCompleted;

    void GetTruckLoadCycleHistoryAsync(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince, object userState);
    event GetListCompletedEventHandler<TruckLoadCycle> GetTruckLoadCycleHistoryCompleted;

    void GetLoaderLoadCycleHistoryAsync(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince, object userState);
    event GetListCompletedEventHandler<LoaderLoadCycle> GetLoaderLoadCycleHistoryCompleted;

    void GetVersionsAsync(SessionToken token, ListFilter listFilter, DateTime? modifiedSince, object userState);
    event GetListCompletedEventHandler<SoftwareVersion> GetVersionsCompleted;

    /// <summary>
    /// parameterIds is an IEnumerable&lt;uint&gt;, while GetLiveParametersAsync takes uint[];
    /// results share the ParameterValue record type but use a different event from the live call.
    /// </summary>
    void GetParameterHistoryAsync(SessionToken token, int? deviceId, IEnumerable<uint> parameterIds, DateTime? startTime, DateTime? endTime, long? id, object userState);
    event GetListCompletedEventHandler<ParameterValue> GetParameterHistoryCompleted;

    void GetDefectReportHistoryAsync(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince, object userState);
    event GetListCompletedEventHandler<DefectReport> GetDefectReportHistoryCompleted;

    void GetPreStartResultHistoryAsync(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, long? id, object userState);
    event GetListCompletedEventHandler<PreStartResult> GetPreStartResultHistoryCompleted;

    void GetMachinePoseHistoryAsync(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, long? id, object userState);
    event GetListCompletedEventHandler<MachinePose> GetMachinePoseHistoryCompleted;

    /// <summary>
    /// Login reports through a plain EventHandler&lt;LoginCompletedEventArgs&gt; rather than a list
    /// handler, and takes only token and userState.
    /// </summary>
    void LoginAsync(SessionToken token, object userState);
    event EventHandler<LoginCompletedEventArgs> LoginCompleted;

    #endregion

}
}
