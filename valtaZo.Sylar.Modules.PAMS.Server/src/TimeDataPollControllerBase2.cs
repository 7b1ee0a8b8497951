/*
 * Repeatedly fetches time-stamped DTOs of type D from the PAMS server and stores them as entities
 * of type T. Subclasses supply the request, the conversion, the storage and the cache. Each
 * scheduler tick disables the scheduler, opens a status and sends a request tagged with that
 * status. The completion handler accepts only the reply carrying the current status, then updates
 * and prunes entities and re-enables the scheduler. Polling runs only while the reference counter
 * is positive, a valid token exists and a time span is set. In present mode entities are cached
 * and restored when the cached query start matches the span start.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public abstract class TimeDataPollControllerBase2<D, T> where T : EntityBase
    {
        private readonly IStatusService _statusService;
        private readonly ITimeSpanService _timeSpanService;
        private readonly Microsoft.Practices.Prism.Events.IEventAggregator _eventAggregator;
        private readonly ISchedulerService _scheduler;
        private readonly IEventBasedAsynchronousDataService _dataService;
        private readonly Root _root;
        private readonly ServerRoot _serverRoot;
        private readonly ReferenceCounter _referenceCounter;
        /// <summary>
        /// Status of the request in flight, also passed as the request's user state. Once it is
        /// null or replaced, late replies are ignored.
        /// </summary>
        private Status _currentStatus;
        private SessionToken _currentToken;
        /// <summary>
        /// Start time of the last sent query, or of the loaded cache. It is saved with the cache
        /// and must match the span start for the cache to load again.
        /// </summary>
        private DateTime _utcQueryStartTime = DateTime.MinValue;
        private bool _isPolling;
        /// <summary>
        /// The cache is read at most once per reset, even if loading failed or did not match.
        /// </summary>
        private bool _isCacheLoaded;
        /// <summary>
        /// Identifies the server the entities came from. It is compared with the session token to
        /// detect a server change.
        /// </summary>
        private string _sourceIdentificationString = string.Empty;
        /// <summary>
        /// True until a successful reply arrives after a reset. While true, no cache is saved and
        /// the subclass restarts its incremental query from scratch.
        /// </summary>
        private bool _isFirstQuery = true;

        public abstract TimeSpan PollInterval { get; }

        public abstract TimeSpan ErrorPollInterval { get; }

        protected abstract void RegisterGetListCompletedEvent(IEventBasedAsynchronousDataService dataService, GetListCompletedEventHandler<D> eventHandler);

        protected abstract bool LoadCache(ICollection<T> entities, out string sourceIdentificationString, out DateTime queryUtcStartTime);

        protected abstract void SaveCache(string sourceIdentificationString, DateTime utcQueryStartTime);

        protected abstract void SendAsyncRequest(IEventBasedAsynchronousDataService dataService, bool isFirstQuery, DateTime? startTime, DateTime? endTime, Status status, object userState);

        protected abstract T ToEntity(D dto);

        protected abstract IList<T> UpdateEntities(IEnumerable<T> entities);

        protected abstract bool IsInTimeSpan(T entity, DateTime startTime, DateTime endTime);

        protected abstract IEnumerable<T> GetEntities();

        protected abstract void RemoveEntities(IEnumerable<T> entities);

        protected abstract IList<T> ClearEntities();

        public TimeDataPollControllerBase2(IStatusService statusService,
                                          ITimeSpanService timeSpanService,
                                          Microsoft.Practices.Prism.Events.IEventAggregator eventAggregator,
                                          ISchedulerService scheduler,
                                          IEventBasedAsynchronousDataService dataService,
                                          Root root,
                                          ServerRoot serverRoot,
                                          ReferenceCounter referenceCounter)
        {
            _statusService = statusService;
            _timeSpanService = timeSpanService;
            _eventAggregator = eventAggregator;
            _scheduler = scheduler;
            _dataService = dataService;
            _root = root;
            _serverRoot = serverRoot;
            _referenceCounter = referenceCounter;
            // A zero interval lets the first tick after a start run at once; the tick then
            // switches to PollInterval.
            _scheduler.Interval = TimeSpan.Zero;
            _scheduler.Tick += _scheduler_Tick;
        }

        public void Start()
        {
            RegisterEventHandlers();
            // Clearing first keeps state from an earlier run from mixing with cached or polled
            // entities.
            ResetAndClear();
            TryLoadCacheAndStartPolling();
        }

        public void Stop()
        {
            StopPolling();

            // The cache is saved only in present mode and only after a successful query, so a
            // cache is never written before any server data has arrived.
            if (_root.TimeMode == TimeMode.Present && !_isFirstQuery)
                TrySaveCache(false);
        }

        protected virtual bool KeepPolling()
        {
            return true;
        }

        private void RegisterEventHandlers()
        {
            _referenceCounter.CountChanged += _referenceCounter_CountChanged;
            _root.ActiveSiteChanging += Instance_ActiveSiteChanging;
            _root.ActiveSiteChanged += Instance_ActiveSiteChanged;
            _root.TimeModeChanging += _root_TimeModeChanging;
            _root.TimeModeChanged += _root_TimeModeChanged;
            _timeSpanService.Changed += _timeSpanService_Changed;
            _serverRoot.ServerTokenChanged += Instance_ServerTokenChanged;
            // The handler runs on the UI thread and is kept alive by a strong reference.
            _eventAggregator.GetEvent<PushDataConnectionStateChangedEvent>().Subscribe(HandlePushDataConnectionStateChangedEvent,
                                                                                       Microsoft.Practices.Prism.Events.ThreadOption.UIThread,
                                                                                       true);
            RegisterGetListCompletedEvent(_dataService, _pamsDataService_GetListCompleted);
        }

        private void _referenceCounter_CountChanged(object sender, EventArgs e)
        {
            // Only the change to exactly one user starts polling. The change to zero stops polling
            // and clears any error set by this controller. Other count changes do nothing.
            if (_referenceCounter.Count == 1 && !_isPolling)
            {
                TryLoadCacheAndStartPolling();
            }
            else if (_referenceCounter.Count == 0)
            {
                StopPolling();
                _serverRoot.ClearError(this);
            }
        }

        private void Instance_ActiveSiteChanging(object sender, ActiveSiteChangingEventArgs e)
        {
            // Polling stops before the site switches, so no reply for the old site is applied. The
            // old site's cache is then saved.
            StopPolling();

            if (_root.TimeMode == TimeMode.Present && !_isFirstQuery)
                TrySaveCache(true);
        }

        private void Instance_ActiveSiteChanged(object sender, EventArgs e)
        {
        }

        private void _root_TimeModeChanging(object sender, TimeModeChangingEventArgs e)
        {
            // Only present-mode data is cached, so the cache is saved when leaving present mode.
            // Polling continues, and the next tick builds its request for the new mode.
            if (e.OldTimeMode == TimeMode.Present && !_isFirstQuery)
                TrySaveCache(true);
        }

        private void _root_TimeModeChanged(object sender, EventArgs e)
        {
        }

        private void _timeSpanService_Changed(object sender, TimeSpanChangedArgs e)
        {
            Trace.WriteLine($"{GetType().Name} handles _timeSpanService_Changed Action={e.Action}");
            // In demo mode, span changes neither clear nor prune entities.
            if (!Root.IsDemoMode)
            {
                // An undefined span discards everything and resets the state. Any other change
                // keeps the entities still inside the new span.
                if (e.Action == TimeSpanAction.Undefined)
                {
                    StopPolling();
                    ResetAndClear();
                }
                else
                {
                    // Prune entities not within span, but don't clear since the
                    // remaining entities might still be up to date
                    var oldEntities = GetEntities();
                    PruneEntitiesNotInTimeSpan(oldEntities);
                }
            }
            Trace.WriteLine($"Entities survived: {GetEntities().Count()}");

            // After every span change polling is restarted, if its conditions hold and it is not
            // already running.
            TryLoadCacheAndStartPolling();
        }

        private void Instance_ServerTokenChanged(object sender, EventArgs e)
        {
            // There are three outcomes. With no usable token, polling stops and everything is
            // cleared. With a token for a different server, state is reset and polling restarts
            // under the new identification string. With the same server, polling simply resumes.
            if (_serverRoot.SessionToken == null || !_serverRoot.SessionToken.IsHostNameValid)
            {
                // Stop polling if _serverRoot.SessionToken is cleared, e.g. because web services were unregistered
                StopPolling();
                ResetAndClear();
                return;
            }

            if (_serverRoot.SessionToken.GetIdentificationString() != _sourceIdentificationString)
            {
                StopPolling();
                ResetAndClear();
                _sourceIdentificationString = _serverRoot.SessionToken.GetIdentificationString();

                TryLoadCacheAndStartPolling();
                return;
            }

            TryLoadCacheAndStartPolling();
        }

        private void HandlePushDataConnectionStateChangedEvent(PushDataConnectionStateChangedEventArgs e)
        {
            if (e.IsConnected)
                TryLoadCacheAndStartPolling();
        }

        private void TryLoadCacheAndStartPolling()
        {
            // Nothing runs without a registered user. The cache is read in present mode before
            // polling starts, at most once per reset. The _isPolling flag keeps a running
            // scheduler from being started twice.
            if (_referenceCounter.Count > 0)
            {
                if (_root.TimeMode == TimeMode.Present && !_isCacheLoaded)
                    TryLoadCache();
                if (!_isPolling && _serverRoot.SessionToken != null && _serverRoot.SessionToken.IsHostNameValid
                    && _timeSpanService.HasTimeSpan)
                {
                    _scheduler.Interval = TimeSpan.Zero;
                    _scheduler.Start();
                    _isPolling = true;
                }
            }
        }

        private void StopPolling()
        {
            // Cancelling the status first makes any reply still in flight fail the user-state
            // check, so it is discarded.
            CancelCurrentStatus();
            _scheduler.Stop();
            _isPolling = false;
        }

        private void _scheduler_Tick(object sender, EventArgs e)
        {
            try
            {
                // The scheduler is disabled during a request so ticks never overlap; the
                // completion handler re-enables it.
                _scheduler.IsEnabled = false;
                _scheduler.Interval = PollInterval;
                _currentStatus = _statusService.PushStatus(this);
                // The token clone lets a failure report name the token the request actually used,
                // even if the session token changes meanwhile.
                _currentToken = _serverRoot.SessionToken.Clone();
                if (!TrySendAsyncRequest())
                {
                    // With no span start (or no end outside present mode) there is nothing to
                    // query. Polling stops until a later event restarts it.
                    StopPolling();
                }
            }
            catch (Exception ex)
            {
                _serverRoot.SetError(this, ex);
                _eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this, ex.Message, "iControl", IssueLevel.Error, ex));
                Trace.TraceError(ex.ToString());
                // No completion arrives for a request that threw, so the scheduler is re-enabled
                // here and retries after ErrorPollInterval.
                _scheduler.Interval = ErrorPollInterval;
                FinishCurrentStatus(ex.Message);
                _scheduler.IsEnabled = true;
            }
        }

        private bool TrySendAsyncRequest()
        {
            if (!_timeSpanService.TryGetUtcStartTime(out DateTime startTime))
                return false;

            if (_root.TimeMode == TimeMode.Present)
                SendAsyncRequest(_dataService, _isFirstQuery, startTime, null, _currentStatus, _currentStatus);
            else
            {
                if (!_timeSpanService.TryGetUtcEndTime(out DateTime endTime))
                    return false;
                SendAsyncRequest(_dataService, _isFirstQuery, startTime, endTime, _currentStatus, _currentStatus);
            }

            // This is recorded only after the request is sent, so a failed span lookup leaves the
            // previous value unchanged.
            _utcQueryStartTime = startTime;
            return true;
        }

        private void TryLoadCache()
        {
            try
            {
                var cachedEntities = new List<T>();
                // Cached entities are used only if the cache loads and its query start equals the
                // current span start. A cache saved for any other start is ignored.
                if (LoadCache(cachedEntities, out string sourceIdentificationString, out DateTime queryUtcStartTime)
                    && _timeSpanService.TryGetUtcStartTime(out DateTime startTime)
                    && queryUtcStartTime == startTime)
                {
                    UpdateAndPrune(cachedEntities);
                    _sourceIdentificationString = sourceIdentificationString;
                    _utcQueryStartTime = queryUtcStartTime;
                }
            }
            catch (Exception ex)
            {
                _eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this, "Exception loading cache: " + ex.Message, "iControl", IssueLevel.Error, ex.ToString()));
                Trace.TraceError(ex.ToString());
            }
            // The flag is set even after a failure or mismatch, so loading is not retried until
            // ResetAndClear.
            _isCacheLoaded = true;
        }

        private void TrySaveCache(bool async)
        {
            try
            {
                SaveCache(_sourceIdentificationString, _utcQueryStartTime);
            }
            catch (IOException ex) when (ex.Message.Contains("being used by another process"))
            {
                Trace.TraceWarning(ex.ToString());
            }
            catch (Exception ex)
            {
                _eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this, ex.Message, "iControl", IssueLevel.Error, ex.ToString()));
                Trace.TraceError(ex.ToString());
            }
        }

        private void _pamsDataService_GetListCompleted(object sender, GetListCompletedEventArgs<D> e)
        {
            // A reply whose user state is not the current status belongs to a cancelled or
            // superseded request and is dropped.
            if (e.UserState != _currentStatus)
                return;

            if (e.Cancelled)
                FinishCurrentStatus("Cancelled");
            else if (e.Error != null)
            {
                _serverRoot.SetError(this, e.Error);
                Trace.TraceError(e.Error.ToString());
                ReportExceptionHelper.HandleException(this, e.Error, _eventAggregator);
                _eventAggregator.GetEvent<QueryFailedEvent>().Publish(new QueryFailedEventArgs(this, e.Error, _currentToken));
                // After an error the next tick waits ErrorPollInterval; that tick sets the
                // interval back to PollInterval.
                _scheduler.Interval = ErrorPollInterval;
                FinishCurrentStatus(e.Error.Message);
            }
            else
            {
                // Slow replies only raise a warning against the configured threshold; their
                // entities are still applied.
                if (_currentStatus.Elapsed > Properties.Settings.Default.QueryTimeWarningThreshold)
                    _eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this,
                                                                                                   "Querying data from the PAMS Server took long",
                                                                                                   "",
                                                                                                   IssueLevel.Warning,
                                                                                                   $"{_currentStatus.Message} took {_currentStatus.Elapsed.TotalSeconds} s"));

                // We should still update, since only a few updates may be slow, not all of them
                UpdateAndPrune(e.Entities.Select(dto => ToEntity(dto)));

                _serverRoot.ClearError(this);
                // The first successful reply enables cache saves and lets the subclass keep its
                // incremental watermarks.
                _isFirstQuery = false;

                FinishCurrentStatus($"Got {e.Entities.Count()}");
            }

            // The scheduler is re-enabled after success, cancellation and error alike, so failed
            // requests are retried, unless KeepPolling returns false.
            _scheduler.IsEnabled = KeepPolling();
        }

        private void FinishCurrentStatus(string epilog = "")
        {
            if (_currentStatus != null)
            {
                _currentStatus.Finish(epilog);
                _currentStatus = null;
            }
        }

        private void CancelCurrentStatus()
        {
            if (_currentStatus != null)
            {
                _currentStatus.Finish("Cancelled");
                _currentStatus = null;
            }
        }

        private void UpdateAndPrune(IEnumerable<T> entities)
        {
            // Only the entities returned by the update are pruned, not the whole stored
            // collection.
            var updatedEntities = Update(entities);
            PruneEntitiesNotInTimeSpan(updatedEntities);
        }

        private IList<T> Update(IEnumerable<T> entities)
        {
            return UpdateEntities(entities);
        }

        private void PruneEntitiesNotInTimeSpan(IEnumerable<T> updatedEntities)
        {
            // Pruning needs both span bounds; without them nothing is removed and a warning is
            // traced.
            if (_timeSpanService.TryGetUtcStartTime(out DateTime startTime) && _timeSpanService.TryGetUtcEndTime(out DateTime endTime))
            {
                var entitiesOutsideSpan = updatedEntities.Where(o => !IsInTimeSpan(o, startTime, endTime)).ToList();
                Remove(entitiesOutsideSpan);
            }
            else
            {
                Trace.TraceWarning("Unable to prune entities: Invalid time span");
            }
        }

        private void Remove(IList<T> entities)
        {
            RemoveEntities(entities);
        }

        private void ResetAndClear()
        {
            // Resetting the flags makes the next start reload the cache and send a full first
            // query. The list returned by ClearEntities is discarded.
            _isCacheLoaded = false;
            _isFirstQuery = true;
            _utcQueryStartTime = DateTime.MinValue;
            ClearEntities();
        }

    }
}
