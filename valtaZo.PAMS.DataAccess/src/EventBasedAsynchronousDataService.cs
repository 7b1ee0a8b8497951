/*
 * Runs the inherited synchronous data-service queries on thread-pool threads and reports each
 * outcome through an event raised on the synchronization context that was current when the request
 * was started. Every operation takes the same path. The public ...Async method captures an
 * AsyncOperation holding the caller's state and starts the matching worker with BeginInvoke. The
 * worker calls the base query, copies the result into an array and catches any exception, then
 * posts event args through a cached SendOrPostCallback. That callback casts the state back and
 * calls the protected virtual On...Completed method, which raises the public event, so failures
 * reach the caller inside the event args instead of escaping the worker thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Threading;

namespace valtaZo.PAMS.DataAccess
{
    /// <summary>
    /// Every worker passes false for the cancelled flag of its event args. Calls of the same kind
    /// share one event, so when several are pending at once the userState argument is the only way
    /// to match a completion to its request.
    /// </summary>
    public class EventBasedAsynchronousDataService : DataService, IEventBasedAsynchronousDataService
    {
        /// <summary>
        /// One cached callback per operation, built once in the constructor. Each is the target
        /// that AsyncOperation.PostOperationCompleted invokes on the captured context, so every
        /// completion of that operation reuses the same delegate instance instead of allocating a
        /// new one.
        /// </summary>
        private SendOrPostCallback onLoginCompletedDelegate;
        private SendOrPostCallback onGetLiveParametersCompletedDelegate;
        private SendOrPostCallback onGetLiveEventsCompletedDelegate;
        private SendOrPostCallback onGetLiveDefectReportsCompletedDelegate;
        private SendOrPostCallback onGetDozerPushCyclesCompletedDelegate;
        private SendOrPostCallback onGetEventsCompletedDelegate;
        private SendOrPostCallback onGetPositionHistoryCompletedDelegate;
        /// <summary>
        /// Shared by both GetServiceMeterHistoryAsync overloads, so their results end in the same
        /// event.
        /// </summary>
        private SendOrPostCallback onGetServiceMeterHistoryCompletedDelegate;
        private SendOrPostCallback onGetTruckLoadCycleHistoryCompletedDelegate;
        private SendOrPostCallback onGetLoaderLoadCycleHistoryCompletedDelegate;
        private SendOrPostCallback onGetTimedStatusHistoryCompletedDelegate;
        private SendOrPostCallback onGetPlantManagerCycleHistoryCompletedDelegate;
        private SendOrPostCallback onGetOperatorTxtHistoryCompletedDelegate;
        private SendOrPostCallback onGetParameterValueHistoryCompletedDelegate;
        private SendOrPostCallback onGetDefectReportHistoryCompletedDelegate;
        private SendOrPostCallback onGetPreStartResultHistoryCompletedDelegate;
        private SendOrPostCallback onGetMachinePoseHistoryCompletedDelegate;
        private SendOrPostCallback onGetMasterDataCompletedDelegate;
        private SendOrPostCallback onGetVersionsCompletedDelegate;

        /// <summary>
        /// Builds the callbacks before the instance is handed out, so no ...Async call can start a
        /// worker whose completion callback is still null.
        /// </summary>
        public EventBasedAsynchronousDataService()
        {
            this.InitializeDelegates();
        }

        /// <summary>
        /// Wraps each private ...AsyncCompleted method in a SendOrPostCallback. The field names
        /// match the worker names rather than the public event names, for example
        /// onGetParameterValueHistoryCompletedDelegate ends in GetParameterHistoryCompleted.
        /// </summary>
        private void InitializeDelegates()
        {
            this.onLoginCompletedDelegate = new SendOrPostCallback(LoginAsyncCompleted);
            this.onGetLiveParametersCompletedDelegate = new SendOrPostCallback(GetLiveParametersAsyncCompleted);
            this.onGetLiveEventsCompletedDelegate = new SendOrPostCallback(GetLiveEventsAsyncCompleted);
            this.onGetLiveDefectReportsCompletedDelegate = new SendOrPostCallback(GetLiveDefectReportsAsyncCompleted);
            this.onGetDozerPushCyclesCompletedDelegate = new SendOrPostCallback(GetDozerPushCyclesAsyncCompleted);
            this.onGetEventsCompletedDelegate = new SendOrPostCallback(GetEventsAsyncCompleted);
            this.onGetPositionHistoryCompletedDelegate = new SendOrPostCallback(GetPositionHistoryAsyncCompleted);
            this.onGetServiceMeterHistoryCompletedDelegate = new SendOrPostCallback(GetServiceMeterHistoryAsyncCompleted);
            this.onGetTruckLoadCycleHistoryCompletedDelegate = new SendOrPostCallback(GetTruckLoadCycleHistoryAsyncCompleted);
            this.onGetLoaderLoadCycleHistoryCompletedDelegate = new SendOrPostCallback(GetLoaderLoadCycleHistoryAsyncCompleted);
            this.onGetTimedStatusHistoryCompletedDelegate = new SendOrPostCallback(GetTimedStatusHistoryAsyncCompleted);
            this.onGetPlantManagerCycleHistoryCompletedDelegate = new SendOrPostCallback(GetPlantManagerCycleHistoryAsyncCompleted);
            this.onGetOperatorTxtHistoryCompletedDelegate = new SendOrPostCallback(GetOperatorTxtHistoryAsyncCompleted);
            this.onGetParameterValueHistoryCompletedDelegate = new SendOrPostCallback(GetParameterValueHistoryAsyncCompleted);
            this.onGetDefectReportHistoryCompletedDelegate = new SendOrPostCallback(GetDefectReportHistoryAsyncCompleted);
            this.onGetPreStartResultHistoryCompletedDelegate = new SendOrPostCallback(GetPreStartResultHistoryAsyncCompleted);
            this.onGetMachinePoseHistoryCompletedDelegate = new SendOrPostCallback(GetMachinePoseHistoryAsyncCompleted);
            this.onGetMasterDataCompletedDelegate = new SendOrPostCallback(GetMasterDataAsyncCompleted);
            this.onGetVersionsCompletedDelegate = new SendOrPostCallback(GetVersionsAsyncCompleted);
        }

        /// <summary>
        /// Raised once per LoginAsync call on the caller's captured context. No result from Login
        /// is passed along, so the args carry only the captured exception (null on success), the
        /// cancelled flag and the user state.
        /// </summary>
        public event EventHandler<LoginCompletedEventArgs> LoginCompleted;

        /// <summary>
        /// Runs on a thread-pool thread. Any exception from Login is caught and stored, so the
        /// failure reaches the caller through LoginCompleted instead of staying on the worker
        /// thread.
        /// </summary>
        private void LoginWorker(SessionToken token, AsyncOperation asyncOp)
        {
            Exception e = null;
            try
            {
                this.Login(token);
            }
            catch (Exception ex)
            {
                e = ex;
            }

            var eventArgs = new LoginCompletedEventArgs(e, false, asyncOp.UserSuppliedState);
            // PostOperationCompleted marshals the args to the context captured in LoginAsync and
            // also ends the AsyncOperation. It must therefore be the worker's last use of asyncOp,
            // since posting again on a completed operation throws InvalidOperationException.
            asyncOp.PostOperationCompleted(this.onLoginCompletedDelegate, eventArgs);
        }

        /// <summary>
        /// Protected virtual so a derived class can observe or replace the raise. It runs on the
        /// captured context, which is the UI thread when the call was started from a WinForms or
        /// WPF UI thread. With no subscribers the completion is dropped.
        /// </summary>
        protected virtual void OnLoginCompleted(LoginCompletedEventArgs e)
        {
            if (LoginCompleted != null)
            {
                LoginCompleted(this, e);
            }
        }

        /// <summary>
        /// Invoked by the synchronization context with the args posted by LoginWorker. Only that
        /// worker posts through onLoginCompletedDelegate, so the as cast receives the type it
        /// expects.
        /// </summary>
        private void LoginAsyncCompleted(object operationState)
        {
            LoginCompletedEventArgs e = operationState as LoginCompletedEventArgs;
            OnLoginCompleted(e);
        }

        /// <summary>
        /// Returns as soon as the worker is queued. CreateOperation captures
        /// SynchronizationContext.Current, or a default context that posts to the thread pool when
        /// there is none, so start the call on the thread that should receive LoginCompleted.
        /// userState comes back unchanged as the args' user state.
        /// </summary>
        public virtual void LoginAsync(SessionToken token, Object userState)
        {
            AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(userState);
            Action<SessionToken, AsyncOperation> d = LoginWorker;
            // Delegate.BeginInvoke queues LoginWorker on the thread pool. This asynchronous
            // delegate call works on .NET Framework but throws PlatformNotSupportedException on
            // .NET Core and later.
            d.BeginInvoke(token, asyncOp, null, null);
        }

        /// <summary>
        /// Live parameter values, selected by the pids array and an optional modification time that
        /// the worker hands to the base GetParameterValues unchanged.
        /// </summary>
        public event GetListCompletedEventHandler<ParameterValue> GetLiveParametersCompleted;

        private void GetLiveParametersWorker(SessionToken token, uint[] pids, DateTime? modifiedSince, AsyncOperation asyncOp)
        {
            // Stays null when the query or its enumeration throws, so handlers must check the
            // error before reading the results.
            ParameterValue[] results = null;
            Exception e = null;
            try
            {
                // ToArray sits inside the try so that a lazily evaluated sequence is fully
                // enumerated on the worker thread and any error it raises is caught. Handlers then
                // receive a finished array rather than a query that would run on their own thread.
                results = this.GetParameterValues(token, pids, modifiedSince).ToArray();
            }
            catch (Exception ex)
            {
                e = ex;
            }

            // Error and results exclude each other. On success e is null and results holds the
            // array, which may be empty. On failure the assignment above never happens, so results
            // is null.
            var eventArgs = new GetListCompletedEventArgs<ParameterValue>(e, false, asyncOp.UserSuppliedState, results);
            asyncOp.PostOperationCompleted(this.onGetLiveParametersCompletedDelegate, eventArgs);
        }

        /// <summary>
        /// Same raise pattern as OnLoginCompleted, typed for the live-parameter list.
        /// </summary>
        protected virtual void OnGetLiveParametersCompleted(GetListCompletedEventArgs<ParameterValue> e)
        {
            if (GetLiveParametersCompleted != null)
            {
                GetLiveParametersCompleted(this, e);
            }
        }

        /// <summary>
        /// The posted object is always the GetListCompletedEventArgs&lt;ParameterValue&gt; built in
        /// GetLiveParametersWorker.
        /// </summary>
        private void GetLiveParametersAsyncCompleted(object operationState)
        {
            GetListCompletedEventArgs<ParameterValue> e = operationState as GetListCompletedEventArgs<ParameterValue>;
            OnGetLiveParametersCompleted(e);
        }

        /// <summary>
        /// The pids array is passed by reference to a worker that runs after this method returns.
        /// Changes the caller makes to it before GetLiveParametersCompleted fires may be seen by
        /// the query.
        /// </summary>
        public virtual void GetLiveParametersAsync(SessionToken token, uint[] pids, DateTime? modifiedSince, Object userState)
        {
            AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(userState);
            Action<SessionToken, uint[], DateTime?, AsyncOperation> d = GetLiveParametersWorker;
            d.BeginInvoke(token, pids, modifiedSince, asyncOp, null, null);
        }

        /// <summary>
        /// Has the same PamsEvent element type as GetEventsCompleted but is a separate event with
        /// its own callback, so a subscriber to one never receives the other's results.
        /// </summary>
        public event GetListCompletedEventHandler<PamsEvent> GetLiveEventsCompleted;

        private void GetLiveEventsWorker(SessionToken token, AsyncOperation asyncOp)
        {
            PamsEvent[] results = null;
            Exception e = null;
            try
            {
                // Takes only the token, with no device or time filter, unlike the history queries
                // further down.
                results = this.GetActiveEvents(token).ToArray();
            }
            catch (Exception ex)
            {
                e = ex;
            }

            // On failure the args carry the exception with a null array.
            var eventArgs = new GetListCompletedEventArgs<PamsEvent>(e, false, asyncOp.UserSuppliedState, results);
            asyncOp.PostOperationCompleted(this.onGetLiveEventsCompletedDelegate, eventArgs);
        }

        protected virtual void OnGetLiveEventsCompleted(GetListCompletedEventArgs<PamsEvent> e)
        {
            if (GetLiveEventsCompleted != null)
            {
                GetLiveEventsCompleted(this, e);
            }
        }

        private void GetLiveEventsAsyncCompleted(object operationState)
        {
            GetListCompletedEventArgs<PamsEvent> e = operationState as GetListCompletedEventArgs<PamsEvent>;
            OnGetLiveEventsCompleted(e);
        }

        /// <summary>
        /// Each call creates its own AsyncOperation, so overlapping calls each complete separately
        /// with their own user state.
        /// </summary>
        public virtual void GetLiveEventsAsync(SessionToken token, Object userState)
        {
            AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(userState);
            Action<SessionToken, AsyncOperation> d = GetLiveEventsWorker;
            d.BeginInvoke(token, asyncOp, null, null);
        }

        /// <summary>
        /// Current defect reports. It is kept apart from GetDefectReportHistoryCompleted, which
        /// reports the filtered history.
        /// </summary>
        public event GetListCompletedEventHandler<DefectReport> GetLiveDefectReportsCompleted;

        private void GetLiveDefectReportsWorker(SessionToken token, AsyncOperation asyncOp)
        {
            DefectReport[] results = null;
            Exception e = null;
            try
            {
                // Copies the result of GetActiveDefectReports into an array on the worker thread.
                // If that throws, the error goes into the args and results stays null.
                results = this.GetActiveDefectReports(token).ToArray();
            }
            catch (Exception ex)
            {
                e = ex;
            }

            var eventArgs = new GetListCompletedEventArgs<DefectReport>(e, false, asyncOp.UserSuppliedState, results);
            asyncOp.PostOperationCompleted(this.onGetLiveDefectReportsCompletedDelegate, eventArgs);
        }

        protected virtual void OnGetLiveDefectReportsCompleted(GetListCompletedEventArgs<DefectReport> e)
        {
            if (GetLiveDefectReportsCompleted != null)
            {
                GetLiveDefectReportsCompleted(this, e);
            }
        }

        private void GetLiveDefectReportsAsyncCompleted(object operationState)
        {
            GetListCompletedEventArgs<DefectReport> e = operationState as GetListCompletedEventArgs<DefectReport>;
            OnGetLiveDefectReportsCompleted(e);
        }

        /// <summary>
        /// Returns before GetActiveDefectReports runs, and the outcome arrives later through
        /// GetLiveDefectReportsCompleted.
        /// </summary>
        public virtual void GetLiveDefectReportsAsync(SessionToken token, Object userState)
        {
            AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(userState);
            Action<SessionToken, AsyncOperation> d = GetLiveDefectReportsWorker;
            d.BeginInvoke(token, asyncOp, null, null);
        }

        /// <summary>
        /// Push cycles for dozers, queried with the common device, time-range and modification-time
        /// filters.
        /// </summary>
        public event GetListCompletedEventHandler<DozerPushCycle> GetDozerPushCyclesCompleted;

        /// <summary>
        /// deviceId, startTime, endTime and modifiedSince are nullable filters forwarded as given.
        /// What a null filter means is decided by the base GetDozerPushCycles, not here.
        /// </summary>
        private void GetDozerPushCyclesWorker(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince, AsyncOperation asyncOp)
        {
            DozerPushCycle[] results = null;
            Exception e = null;
            try
            {
                results = this.GetDozerPushCycles(token, deviceId, startTime, endTime, modifiedSince).ToArray();
            }
            catch (Exception ex)
            {
                e = ex;
            }

            var eventArgs = new GetListCompletedEventArgs<DozerPushCycle>(e, false, asyncOp.UserSuppliedState, results);
            asyncOp.PostOperationCompleted(this.onGetDozerPushCyclesCompletedDelegate, eventArgs);
        }

        protected virtual void OnGetDozerPushCyclesCompleted(GetListCompletedEventArgs<DozerPushCycle> e)
        {
            if (GetDozerPushCyclesCompleted != null)
            {
                GetDozerPushCyclesCompleted(this, e);
            }
        }

        private void GetDozerPushCyclesAsyncCompleted(object operationState)
        {
            GetListCompletedEventArgs<DozerPushCycle> e = operationState as GetListCompletedEventArgs<DozerPushCycle>;
            OnGetDozerPushCyclesCompleted(e);
        }

        /// <summary>
        /// The argument order is token, device, start, end, modified-since, then state. Swapping
        /// startTime with endTime or modifiedSince compiles silently, because all three are
        /// DateTime?.
        /// </summary>
        public virtual void GetDozerPushCyclesAsync(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince, Object userState)
        {
            AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(userState);
            Action<SessionToken, int?, DateTime?, DateTime?, DateTime?, AsyncOperation> d = GetDozerPushCyclesWorker;
            d.BeginInvoke(token, deviceId, startTime, endTime, modifiedSince, asyncOp, null, null);
        }

        /// <summary>
        /// Historical events, unlike the active list behind GetLiveEventsCompleted.
        /// </summary>
        public event GetListCompletedEventHandler<PamsEvent> GetEventsCompleted;

        private void GetEventsWorker(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince, AsyncOperation asyncOp)
        {
            PamsEvent[] results = null;
            Exception e = null;
            try
            {
                // Goes through the same filtered-query, ToArray and catch path as the other
                // history workers.
                results = this.GetEvents(token, deviceId, startTime, endTime, modifiedSince).ToArray();
            }
            catch (Exception ex)
            {
                e = ex;
            }

            var eventArgs = new GetListCompletedEventArgs<PamsEvent>(e, false, asyncOp.UserSuppliedState, results);
            asyncOp.PostOperationCompleted(this.onGetEventsCompletedDelegate, eventArgs);
        }

        protected virtual void OnGetEventsCompleted(GetListCompletedEventArgs<PamsEvent> e)
        {
            if (GetEventsCompleted != null)
            {
                GetEventsCompleted(this, e);
            }
        }

        private void GetEventsAsyncCompleted(object operationState)
        {
            GetListCompletedEventArgs<PamsEvent> e = operationState as GetListCompletedEventArgs<PamsEvent>;
            OnGetEventsCompleted(e);
        }

        public virtual void GetEventsAsync(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince, Object userState)
        {
            AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(userState);
            Action<SessionToken, int?, DateTime?, DateTime?, DateTime?, AsyncOperation> d = GetEventsWorker;
            d.BeginInvoke(token, deviceId, startTime, endTime, modifiedSince, asyncOp, null, null);
        }

        /// <summary>
        /// Raised by GetPositionsAsync. The public starter's name differs from the event and worker
        /// names, so searching for GetPositionHistory finds every part of this path except the
        /// starter.
        /// </summary>
        public event GetListCompletedEventHandler<GnssPosition> GetPositionHistoryCompleted;

        /// <summary>
        /// The last filter here is a long? id rather than a modification time, and it is passed to
        /// GetPositions as given.
        /// </summary>
        private void GetPositionHistoryWorker(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, long? id, AsyncOperation asyncOp)
        {
            GnssPosition[] results = null;
            Exception e = null;
            try
            {
                results = this.GetPositions(token, deviceId, startTime, endTime, id).ToArray();
            }
            catch (Exception ex)
            {
                e = ex;
            }

            var eventArgs = new GetListCompletedEventArgs<GnssPosition>(e, false, asyncOp.UserSuppliedState, results);
            asyncOp.PostOperationCompleted(this.onGetPositionHistoryCompletedDelegate, eventArgs);
        }

        protected virtual void OnGetPositionHistoryCompleted(GetListCompletedEventArgs<GnssPosition> e)
        {
            if (GetPositionHistoryCompleted != null)
            {
                GetPositionHistoryCompleted(this, e);
            }
        }

        private void GetPositionHistoryAsyncCompleted(object operationState)
        {
            GetListCompletedEventArgs<GnssPosition> e = operationState as GetListCompletedEventArgs<GnssPosition>;
            OnGetPositionHistoryCompleted(e);
        }

        /// <summary>
        /// Posts its result through onGetPositionHistoryCompletedDelegate, so the outcome arrives
        /// as GetPositionHistoryCompleted.
        /// </summary>
        public virtual void GetPositionsAsync(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, long? id, Object userState)
        {
            AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(userState);
            Action<SessionToken, int?, DateTime?, DateTime?, long?, AsyncOperation> d = GetPositionHistoryWorker;
            d.BeginInvoke(token, deviceId, startTime, endTime, id, asyncOp, null, null);
        }

        /// <summary>
        /// Raised for both GetServiceMeterHistoryAsync overloads. The args do not say which
        /// overload ran, so pass distinct userState values when both may be pending.
        /// </summary>
        public event GetListCompletedEventHandler<ServiceMeterReading> GetServiceMeterHistoryCompleted;

        /// <summary>
        /// Worker for the id-based overload. It differs from the worker below only in the type of
        /// its last filter, which selects the matching GetServiceMeterReadings overload.
        /// </summary>
        private void GetServiceMeterHistoryWorker(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, long? id, AsyncOperation asyncOp)
        {
            ServiceMeterReading[] results = null;
            Exception e = null;
            try
            {
                results = this.GetServiceMeterReadings(token, deviceId, startTime, endTime, id).ToArray();
            }
            catch (Exception ex)
            {
                e = ex;
            }

            var eventArgs = new GetListCompletedEventArgs<ServiceMeterReading>(e, false, asyncOp.UserSuppliedState, results);
            asyncOp.PostOperationCompleted(this.onGetServiceMeterHistoryCompletedDelegate, eventArgs);
        }

        protected virtual void OnGetServiceMeterHistoryCompleted(GetListCompletedEventArgs<ServiceMeterReading> e)
        {
            if (GetServiceMeterHistoryCompleted != null)
            {
                GetServiceMeterHistoryCompleted(this, e);
            }
        }

        private void GetServiceMeterHistoryAsyncCompleted(object operationState)
        {
            GetListCompletedEventArgs<ServiceMeterReading> e = operationState as GetListCompletedEventArgs<ServiceMeterReading>;
            OnGetServiceMeterHistoryCompleted(e);
        }

        /// <summary>
        /// Takes an id. A bare null as the fifth argument converts equally to long? and DateTime?,
        /// so the compiler reports an ambiguous call unless the argument is typed, for example
        /// (long?)null.
        /// </summary>
        public virtual void GetServiceMeterHistoryAsync(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, long? id, Object userState)
        {
            AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(userState);
            Action<SessionToken, int?, DateTime?, DateTime?, long?, AsyncOperation> d = GetServiceMeterHistoryWorker;
            d.BeginInvoke(token, deviceId, startTime, endTime, id, asyncOp, null, null);
        }

        /// <summary>
        /// Same shape as the id worker but forwards modifiedSince, so the base call resolves to the
        /// DateTime? overload of GetServiceMeterReadings.
        /// </summary>
        private void GetServiceMeterHistoryWorker(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince, AsyncOperation asyncOp)
        {
            ServiceMeterReading[] results = null;
            Exception e = null;
            try
            {
                results = this.GetServiceMeterReadings(token, deviceId, startTime, endTime, modifiedSince).ToArray();
            }
            catch (Exception ex)
            {
                e = ex;
            }

            var eventArgs = new GetListCompletedEventArgs<ServiceMeterReading>(e, false, asyncOp.UserSuppliedState, results);
            // Uses the shared service-meter callback, so this result arrives through
            // GetServiceMeterHistoryCompleted exactly like the id-based one.
            asyncOp.PostOperationCompleted(this.onGetServiceMeterHistoryCompletedDelegate, eventArgs);
        }

        /// <summary>
        /// Chosen by the compiler when the fifth argument is a DateTime?. Beyond the filter type it
        /// behaves like the id-based starter above.
        /// </summary>
        public virtual void GetServiceMeterHistoryAsync(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince, Object userState)
        {
            AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(userState);
            Action<SessionToken, int?, DateTime?, DateTime?, DateTime?, AsyncOperation> d = GetServiceMeterHistoryWorker;
            d.BeginInvoke(token, deviceId, startTime, endTime, modifiedSince, asyncOp, null, null);
        }

        /// <summary>
        /// Truck load cycles, filtered by device, time range and modification time.
        /// </summary>
        public event GetListCompletedEventHandler<TruckLoadCycle> GetTruckLoadCycleHistoryCompleted;

        private void GetTruckLoadCycleHistoryWorker(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince, AsyncOperation asyncOp)
        {
            TruckLoadCycle[] results = null;
            Exception e = null;
            try
            {
                // A failure in GetTruckLoadCycles or in enumerating its result is stored in the
                // args and never thrown to the caller.
                results = this.GetTruckLoadCycles(token, deviceId, startTime, endTime, modifiedSince).ToArray();
            }
            catch (Exception ex)
            {
                e = ex;
            }

            var eventArgs = new GetListCompletedEventArgs<TruckLoadCycle>(e, false, asyncOp.UserSuppliedState, results);
            asyncOp.PostOperationCompleted(this.onGetTruckLoadCycleHistoryCompletedDelegate, eventArgs);
        }

        protected virtual void OnGetTruckLoadCycleHistoryCompleted(GetListCompletedEventArgs<TruckLoadCycle> e)
        {
            if (GetTruckLoadCycleHistoryCompleted != null)
            {
                GetTruckLoadCycleHistoryCompleted(this, e);
            }
        }

        private void GetTruckLoadCycleHistoryAsyncCompleted(object operationState)
        {
            GetListCompletedEventArgs<TruckLoadCycle> e = operationState as GetListCompletedEventArgs<TruckLoadCycle>;
            OnGetTruckLoadCycleHistoryCompleted(e);
        }

        public virtual void GetTruckLoadCycleHistoryAsync(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince, Object userState)
        {
            AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(userState);
            Action<SessionToken, int?, DateTime?, DateTime?, DateTime?, AsyncOperation> d = GetTruckLoadCycleHistoryWorker;
            d.BeginInvoke(token, deviceId, startTime, endTime, modifiedSince, asyncOp, null, null);
        }

        /// <summary>
        /// Loader load cycles, with the same filter set as the truck query but its own event and
        /// callback.
        /// </summary>
        public event GetListCompletedEventHandler<LoaderLoadCycle> GetLoaderLoadCycleHistoryCompleted;

        private void GetLoaderLoadCycleHistoryWorker(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince, AsyncOperation asyncOp)
        {
            LoaderLoadCycle[] results = null;
            Exception e = null;
            try
            {
                // Forwards the four filters to GetLoaderLoadCycles unchanged.
                results = this.GetLoaderLoadCycles(token, deviceId, startTime, endTime, modifiedSince).ToArray();
            }
            catch (Exception ex)
            {
                e = ex;
            }

            var eventArgs = new GetListCompletedEventArgs<LoaderLoadCycle>(e, false, asyncOp.UserSuppliedState, results);
            asyncOp.PostOperationCompleted(this.onGetLoaderLoadCycleHistoryCompletedDelegate, eventArgs);
        }

        protected virtual void OnGetLoaderLoadCycleHistoryCompleted(GetListCompletedEventArgs<LoaderLoadCycle> e)
        {
            if (GetLoaderLoadCycleHistoryCompleted != null)
            {
                GetLoaderLoadCycleHistoryCompleted(this, e);
            }
        }

        private void GetLoaderLoadCycleHistoryAsyncCompleted(object operationState)
        {
            GetListCompletedEventArgs<LoaderLoadCycle> e = operationState as GetListCompletedEventArgs<LoaderLoadCycle>;
            OnGetLoaderLoadCycleHistoryCompleted(e);
        }

        public virtual void GetLoaderLoadCycleHistoryAsync(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince, Object userState)
        {
            AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(userState);
            Action<SessionToken, int?, DateTime?, DateTime?, DateTime?, AsyncOperation> d = GetLoaderLoadCycleHistoryWorker;
            d.BeginInvoke(token, deviceId, startTime, endTime, modifiedSince, asyncOp, null, null);
        }

        /// <summary>
        /// Timed status history. The base method is GetTimedStatus, while the event and worker add
        /// "History".
        /// </summary>
        public event GetListCompletedEventHandler<TimedStatus> GetTimedStatusHistoryCompleted;

        private void GetTimedStatusHistoryWorker(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince, AsyncOperation asyncOp)
        {
            TimedStatus[] results = null;
            Exception e = null;
            try
            {
                // Copies the GetTimedStatus result into an array so that no lazy query reaches the
                // handler.
                results = this.GetTimedStatus(token, deviceId, startTime, endTime, modifiedSince).ToArray();
            }
            catch (Exception ex)
            {
                e = ex;
            }

            var eventArgs = new GetListCompletedEventArgs<TimedStatus>(e, false, asyncOp.UserSuppliedState, results);
            asyncOp.PostOperationCompleted(this.onGetTimedStatusHistoryCompletedDelegate, eventArgs);
        }

        protected virtual void OnGetTimedStatusHistoryCompleted(GetListCompletedEventArgs<TimedStatus> e)
        {
            if (GetTimedStatusHistoryCompleted != null)
            {
                GetTimedStatusHistoryCompleted(this, e);
            }
        }

        private void GetTimedStatusHistoryAsyncCompleted(object operationState)
        {
            GetListCompletedEventArgs<TimedStatus> e = operationState as GetListCompletedEventArgs<TimedStatus>;
            OnGetTimedStatusHistoryCompleted(e);
        }

        public virtual void GetTimedStatusHistoryAsync(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince, Object userState)
        {
            AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(userState);
            Action<SessionToken, int?, DateTime?, DateTime?, DateTime?, AsyncOperation> d = GetTimedStatusHistoryWorker;
            d.BeginInvoke(token, deviceId, startTime, endTime, modifiedSince, asyncOp, null, null);
        }


        /// <summary>
        /// Plant manager cycles, wired like the other modification-time history queries.
        /// </summary>
        public event GetListCompletedEventHandler<PlantManagerCycle> GetPlantManagerCycleHistoryCompleted;

        private void GetPlantManagerCycleHistoryWorker(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince, AsyncOperation asyncOp)
        {
            PlantManagerCycle[] results = null;
            Exception e = null;
            try
            {
                // Calls GetPlantManagerCycles and, like every worker here, always posts exactly
                // once, on success or on failure.
                results = this.GetPlantManagerCycles(token, deviceId, startTime, endTime, modifiedSince).ToArray();
            }
            catch (Exception ex)
            {
                e = ex;
            }

            var eventArgs = new GetListCompletedEventArgs<PlantManagerCycle>(e, false, asyncOp.UserSuppliedState, results);
            asyncOp.PostOperationCompleted(this.onGetPlantManagerCycleHistoryCompletedDelegate, eventArgs);
        }

        protected virtual void OnGetPlantManagerCycleHistoryCompleted(GetListCompletedEventArgs<PlantManagerCycle> e)
        {
            if (GetPlantManagerCycleHistoryCompleted != null)
            {
                GetPlantManagerCycleHistoryCompleted(this, e);
            }
        }

        private void GetPlantManagerCycleHistoryAsyncCompleted(object operationState)
        {
            GetListCompletedEventArgs<PlantManagerCycle> e = operationState as GetListCompletedEventArgs<PlantManagerCycle>;
            OnGetPlantManagerCycleHistoryCompleted(e);
        }

        public virtual void GetPlantManagerCycleHistoryAsync(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince, Object userState)
        {
            AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(userState);
            Action<SessionToken, int?, DateTime?, DateTime?, DateTime?, AsyncOperation> d = GetPlantManagerCycleHistoryWorker;
            d.BeginInvoke(token, deviceId, startTime, endTime, modifiedSince, asyncOp, null, null);
        }
        
        /// <summary>
        /// Operator text messages. The event is named OperatorTxt while the base query is
        /// GetTextMessages and the element type is TextMessage.
        /// </summary>
        public event GetListCompletedEventHandler<TextMessage> GetOperatorTxtHistoryCompleted;

        private void GetOperatorTxtHistoryWorker(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince, AsyncOperation asyncOp)
        {
            TextMessage[] results = null;
            Exception e = null;
            try
            {
                // Forwards the filters to GetTextMessages unchanged.
                results = this.GetTextMessages(token, deviceId, startTime, endTime, modifiedSince).ToArray();
            }
            catch (Exception ex)
            {
                e = ex;
            }

            var eventArgs = new GetListCompletedEventArgs<TextMessage>(e, false, asyncOp.UserSuppliedState, results);
            asyncOp.PostOperationCompleted(this.onGetOperatorTxtHistoryCompletedDelegate, eventArgs);
        }

        protected virtual void OnGetOperatorTxtHistoryCompleted(GetListCompletedEventArgs<TextMessage> e)
        {
            if (GetOperatorTxtHistoryCompleted != null)
            {
                GetOperatorTxtHistoryCompleted(this, e);
            }
        }

        private void GetOperatorTxtHistoryAsyncCompleted(object operationState)
        {
            GetListCompletedEventArgs<TextMessage> e = operationState as GetListCompletedEventArgs<TextMessage>;
            OnGetOperatorTxtHistoryCompleted(e);
        }

        public virtual void GetOperatorTxtHistoryAsync(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince, Object userState)
        {
            AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(userState);
            Action<SessionToken, int?, DateTime?, DateTime?, DateTime?, AsyncOperation> d = GetOperatorTxtHistoryWorker;
            d.BeginInvoke(token, deviceId, startTime, endTime, modifiedSince, asyncOp, null, null);
        }
        
        /// <summary>
        /// Raised by OnGetParameterValueHistoryCompleted. The event is named ParameterHistory,
        /// while the worker, callback and On method use ParameterValueHistory.
        /// </summary>
        public event GetListCompletedEventHandler<ParameterValue> GetParameterHistoryCompleted;

        /// <summary>
        /// parameterIds is an IEnumerable&lt;uint&gt; that is enumerated only on the worker thread.
        /// A deferred LINQ query passed here runs there, and the collection behind it must not
        /// change before the completion event.
        /// </summary>
        private void GetParameterValueHistoryWorker(SessionToken token, int? deviceId, IEnumerable<uint> parameterIds, DateTime? startTime, DateTime? endTime, long? id, AsyncOperation asyncOp)
        {
            ParameterValue[] results = null;
            Exception e = null;
            try
            {
                // Same GetParameterValues name as the live query, but a different overload,
                // selected by the device id, id sequence, time range and id arguments.
                results = this.GetParameterValues(token, deviceId, parameterIds, startTime, endTime, id).ToArray();
            }
            catch (Exception ex)
            {
                e = ex;
            }

            var eventArgs = new GetListCompletedEventArgs<ParameterValue>(e, false, asyncOp.UserSuppliedState, results);
            asyncOp.PostOperationCompleted(this.onGetParameterValueHistoryCompletedDelegate, eventArgs);
        }

        /// <summary>
        /// Raises GetParameterHistoryCompleted. Subscribers to GetLiveParametersCompleted, which
        /// shares the ParameterValue type, are not called.
        /// </summary>
        protected virtual void OnGetParameterValueHistoryCompleted(GetListCompletedEventArgs<ParameterValue> e)
        {
            if (GetParameterHistoryCompleted != null)
            {
                GetParameterHistoryCompleted(this, e);
            }
        }

        private void GetParameterValueHistoryAsyncCompleted(object operationState)
        {
            GetListCompletedEventArgs<ParameterValue> e = operationState as GetListCompletedEventArgs<ParameterValue>;
            OnGetParameterValueHistoryCompleted(e);
        }

        /// <summary>
        /// Takes an extra parameterIds argument, so its argument order is token, device, ids,
        /// start, end, id, state.
        /// </summary>
        public virtual void GetParameterHistoryAsync(SessionToken token, int? deviceId, IEnumerable<uint> parameterIds, DateTime? startTime, DateTime? endTime, long? id, Object userState)
        {
            AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(userState);
            Action<SessionToken, int?, IEnumerable<uint>, DateTime?, DateTime?, long?, AsyncOperation> d = GetParameterValueHistoryWorker;
            d.BeginInvoke(token, deviceId, parameterIds, startTime, endTime, id, asyncOp, null, null);
        }
        
        /// <summary>
        /// Historical defect reports, separate from the live list despite sharing the DefectReport
        /// type.
        /// </summary>
        public event GetListCompletedEventHandler<DefectReport> GetDefectReportHistoryCompleted;

        private void GetDefectReportHistoryWorker(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince, AsyncOperation asyncOp)
        {
            DefectReport[] results = null;
            Exception e = null;
            try
            {
                // Forwards the filters to GetDefectReports. Errors from the call or from ToArray
                // end up in the args.
                results = this.GetDefectReports(token, deviceId, startTime, endTime, modifiedSince).ToArray();
            }
            catch (Exception ex)
            {
                e = ex;
            }

            var eventArgs = new GetListCompletedEventArgs<DefectReport>(e, false, asyncOp.UserSuppliedState, results);
            asyncOp.PostOperationCompleted(this.onGetDefectReportHistoryCompletedDelegate, eventArgs);
        }

        protected virtual void OnGetDefectReportHistoryCompleted(GetListCompletedEventArgs<DefectReport> e)
        {
            if (GetDefectReportHistoryCompleted != null)
            {
                GetDefectReportHistoryCompleted(this, e);
            }
        }

        private void GetDefectReportHistoryAsyncCompleted(object operationState)
        {
            GetListCompletedEventArgs<DefectReport> e = operationState as GetListCompletedEventArgs<DefectReport>;
            OnGetDefectReportHistoryCompleted(e);
        }

        public virtual void GetDefectReportHistoryAsync(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, DateTime? modifiedSince, Object userState)
        {
            AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(userState);
            Action<SessionToken, int?, DateTime?, DateTime?, DateTime?, AsyncOperation> d = GetDefectReportHistoryWorker;
            d.BeginInvoke(token, deviceId, startTime, endTime, modifiedSince, asyncOp, null, null);
        }
        
        /// <summary>
        /// Pre-start results, filtered by device, time range and a long? id rather than a
        /// modification time.
        /// </summary>
        public event GetListCompletedEventHandler<PreStartResult> GetPreStartResultHistoryCompleted;

        private void GetPreStartResultHistoryWorker(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, long? id, AsyncOperation asyncOp)
        {
            PreStartResult[] results = null;
            Exception e = null;
            try
            {
                // Forwards the id filter to GetPreStartResults unchanged.
                results = this.GetPreStartResults(token, deviceId, startTime, endTime, id).ToArray();
            }
            catch (Exception ex)
            {
                e = ex;
            }

            var eventArgs = new GetListCompletedEventArgs<PreStartResult>(e, false, asyncOp.UserSuppliedState, results);
            asyncOp.PostOperationCompleted(this.onGetPreStartResultHistoryCompletedDelegate, eventArgs);
        }

        protected virtual void OnGetPreStartResultHistoryCompleted(GetListCompletedEventArgs<PreStartResult> e)
        {
            if (GetPreStartResultHistoryCompleted != null)
            {
                GetPreStartResultHistoryCompleted(this, e);
            }
        }

        private void GetPreStartResultHistoryAsyncCompleted(object operationState)
        {
            GetListCompletedEventArgs<PreStartResult> e = operationState as GetListCompletedEventArgs<PreStartResult>;
            OnGetPreStartResultHistoryCompleted(e);
        }

        public virtual void GetPreStartResultHistoryAsync(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, long? id, Object userState)
        {
            AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(userState);
            Action<SessionToken, int?, DateTime?, DateTime?, long?, AsyncOperation> d = GetPreStartResultHistoryWorker;
            d.BeginInvoke(token, deviceId, startTime, endTime, id, asyncOp, null, null);
        }

        /// <summary>
        /// Machine pose history, using the same id-filtered shape as positions and pre-start
        /// results.
        /// </summary>
        public event GetListCompletedEventHandler<MachinePose> GetMachinePoseHistoryCompleted;

        private void GetMachinePoseHistoryWorker(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, long? id, AsyncOperation asyncOp)
        {
            MachinePose[] results = null;
            Exception e = null;
            try
            {
                // The base method shares its name with this query (GetMachinePoseHistory), and the
                // result is copied into an array like the others.
                results = this.GetMachinePoseHistory(token, deviceId, startTime, endTime, id).ToArray();
            }
            catch (Exception ex)
            {
                e = ex;
            }

            var eventArgs = new GetListCompletedEventArgs<MachinePose>(e, false, asyncOp.UserSuppliedState, results);
            asyncOp.PostOperationCompleted(this.onGetMachinePoseHistoryCompletedDelegate, eventArgs);
        }

        protected virtual void OnGetMachinePoseHistoryCompleted(GetListCompletedEventArgs<MachinePose> e)
        {
            if (GetMachinePoseHistoryCompleted != null)
            {
                GetMachinePoseHistoryCompleted(this, e);
            }
        }

        private void GetMachinePoseHistoryAsyncCompleted(object operationState)
        {
            GetListCompletedEventArgs<MachinePose> e = operationState as GetListCompletedEventArgs<MachinePose>;
            OnGetMachinePoseHistoryCompleted(e);
        }

        public virtual void GetMachinePoseHistoryAsync(SessionToken token, int? deviceId, DateTime? startTime, DateTime? endTime, long? id, Object userState)
        {
            AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(userState);
            Action<SessionToken, int?, DateTime?, DateTime?, long?, AsyncOperation> d = GetMachinePoseHistoryWorker;
            d.BeginInvoke(token, deviceId, startTime, endTime, id, asyncOp, null, null);
        }

        /// <summary>
        /// A list event carries a single object here. The worker wraps the one MasterDataDto in an
        /// array, so handlers read element zero.
        /// </summary>
        public event GetListCompletedEventHandler<MasterDataDto> GetMasterDataCompleted;

        /// <summary>
        /// listFilter and modifiedSince go straight to GetMasterData. Only the token, filter and
        /// time reach the base call.
        /// </summary>
        private void GetMasterDataWorker(SessionToken token, ListFilter listFilter, DateTime? modifiedSince, AsyncOperation asyncOp)
        {
            MasterDataDto[] results = null;
            Exception e = null;
            try
            {
                // On success the array always has exactly one element. If GetMasterData returns
                // null, that single element is null rather than the array being empty.
                results = new MasterDataDto[]{this.GetMasterData(token, listFilter, modifiedSince)};
            }
            catch (Exception ex)
            {
                e = ex;
            }

            var eventArgs = new GetListCompletedEventArgs<MasterDataDto>(e, false, asyncOp.UserSuppliedState, results);
            asyncOp.PostOperationCompleted(this.onGetMasterDataCompletedDelegate, eventArgs);
        }

        protected virtual void OnGetMasterDataCompleted(GetListCompletedEventArgs<MasterDataDto> e)
        {
            if (GetMasterDataCompleted != null)
            {
                GetMasterDataCompleted(this, e);
            }
        }

        private void GetMasterDataAsyncCompleted(object operationState)
        {
            GetListCompletedEventArgs<MasterDataDto> e = operationState as GetListCompletedEventArgs<MasterDataDto>;
            OnGetMasterDataCompleted(e);
        }

        /// <summary>
        /// Uses the same threading rules as every starter, and the master-data result arrives
        /// through GetMasterDataCompleted.
        /// </summary>
        public virtual void GetMasterDataAsync(SessionToken token, ListFilter listFilter, DateTime? modifiedSince, Object userState)
        {
            AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(userState);
            Action<SessionToken, ListFilter, DateTime?, AsyncOperation> d = GetMasterDataWorker;
            d.BeginInvoke(token, listFilter, modifiedSince, asyncOp, null, null);
        }

        /// <summary>
        /// Unlike master data, GetVersions yields a sequence, so the result may hold any number of
        /// SoftwareVersion items, including none.
        /// </summary>
        public event GetListCompletedEventHandler<SoftwareVersion> GetVersionsCompleted;

        private void GetVersionsWorker(SessionToken token, ListFilter listFilter, DateTime? modifiedSince, AsyncOperation asyncOp)
        {
            SoftwareVersion[] results = null;
            Exception e = null;
            try
            {
                // Copies the version sequence into an array inside the try, so enumeration errors
                // are caught here too.
                results = this.GetVersions(token, listFilter, modifiedSince).ToArray();
            }
            catch (Exception ex)
            {
                e = ex;
            }

            var eventArgs = new GetListCompletedEventArgs<SoftwareVersion>(e, false, asyncOp.UserSuppliedState, results);
            asyncOp.PostOperationCompleted(this.onGetVersionsCompletedDelegate, eventArgs);
        }

        protected virtual void OnGetVersionsCompleted(GetListCompletedEventArgs<SoftwareVersion> e)
        {
            if (GetVersionsCompleted != null)
            {
                GetVersionsCompleted(this, e);
            }
        }

        private void GetVersionsAsyncCompleted(object operationState)
        {
            GetListCompletedEventArgs<SoftwareVersion> e = operationState as GetListCompletedEventArgs<SoftwareVersion>;
            OnGetVersionsCompleted(e);
        }

        /// <summary>
        /// Like every starter here, it returns before the query runs. The completion arrives later
        /// on the captured context through GetVersionsCompleted, and userState identifies the call.
        /// </summary>
        public virtual void GetVersionsAsync(SessionToken token, ListFilter listFilter, DateTime? modifiedSince, Object userState)
        {
            AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(userState);
            Action<SessionToken, ListFilter, DateTime?, AsyncOperation> d = GetVersionsWorker;
            d.BeginInvoke(token, listFilter, modifiedSince, asyncOp, null, null);
        }
    }
}
