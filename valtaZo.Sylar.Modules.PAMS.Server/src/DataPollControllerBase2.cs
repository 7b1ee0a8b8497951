/*
 * Polls a data service on a WPF dispatcher timer for items of type D and keeps the derived class's
 * data and cache in step with the active site and the server session. Start wires the event
 * handlers, loads the cache and then calls Invalidate. Invalidate and the reference counter decide
 * whether the timer runs. Each tick pushes a new Status and passes it as the userState of the
 * asynchronous request, and the completion handler accepts only a reply whose UserState is still
 * the current Status. Derived classes supply the request, the completion subscription, adding and
 * clearing entities, and loading and saving the cache.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Threading;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    /// <summary>
    /// D is the DTO type carried by GetListCompletedEventArgs&lt;D&gt; and handed to AddEntities.
    /// </summary>
    public abstract class DataPollControllerBase2<D>
    {
        private readonly IUnityContainer _container;
        private readonly IEventAggregator _eventAggregator;
        private readonly IStatusService _statusService;
        private readonly ISchedulerService _scheduler;
        private readonly IEventBasedAsynchronousDataService _dataService;
        private readonly TimeSpan _regularUpdateTimeSpan;
        private readonly TimeSpan _errorUpdateTimeSpan;
        /// <summary>
        /// Consumer count; the timer only runs while it is above zero and the session token has a
        /// valid host name.
        /// </summary>
        private readonly ReferenceCounter _referenceCounter;
        private readonly ServerRoot _serverRoot;
        private readonly Root _root;
        private readonly DispatcherTimer _pollTimer;
        /// <summary>
        /// Status of the request in flight, which also serves as its identity token in the
        /// completion handler; it becomes null after a cancel.
        /// </summary>
        private Status _currentStatus;
        /// <summary>
        /// Token as it was when the current request was sent, so QueryFailedEvent names the session
        /// that failed even if the server token has changed since.
        /// </summary>
        private SessionToken _currentToken;

        /// <summary>
        /// Identifies the session source the loaded or cached data belongs to;
        /// Instance_ServerTokenChanged compares it with the new token to decide whether existing
        /// data must be dropped.
        /// </summary>
        private string _sourceIdentificationString = string.Empty;

        public DataPollControllerBase2(
            IUnityContainer container,
            IEventAggregator eventAggregator, 
            IStatusService statusService,
            valtaZo.Sylar.Common.ISchedulerService scheduler,
            IEventBasedAsynchronousDataService dataService,
            TimeSpan regularUpdateTimeSpan, 
            TimeSpan errorUpdateTimeSpan, 
            ReferenceCounter referenceCounter, 
            ServerRoot serverRoot,
            Root root)
        {
            this._container = container;
            this._eventAggregator = eventAggregator;
            _statusService = statusService;
            this._scheduler = scheduler;
            this._dataService = dataService;
            this._regularUpdateTimeSpan = regularUpdateTimeSpan;
            this._errorUpdateTimeSpan = errorUpdateTimeSpan;
            this._referenceCounter = referenceCounter;
            this._serverRoot = serverRoot;
            this._root = root;

            // Background priority lets ticks wait behind input and rendering work, and a zero
            // interval makes the first tick fire as soon as the timer is started.
            this._pollTimer = new DispatcherTimer(DispatcherPriority.Background);
            this._pollTimer.Interval = TimeSpan.Zero;
            this._pollTimer.Tick += new EventHandler(_pollTimer_Tick);
        }

        /// <summary>
        /// The cache is loaded before Invalidate, so state restored from it, such as a
        /// last-modified stamp, is in place when the first request is built.
        /// </summary>
        public void Start()
        {
            this.RegisterEventHandlers();
            this.TryLoadCache(ref this._sourceIdentificationString);
            this.Invalidate();
        }

        private void RegisterEventHandlers()
        {
            _referenceCounter.CountChanged += new EventHandler(_referenceCounter_CountChanged);
            _root.ActiveSiteChanging += new EventHandler<ActiveSiteChangingEventArgs>(Instance_ActiveSiteChanging);
            _root.ActiveSiteChanged += new EventHandler(Instance_ActiveSiteChanged);
            _serverRoot.ServerTokenChanged += new EventHandler(Instance_ServerTokenChanged);
            Application.Current.Exit += new ExitEventHandler(Current_Exit);
            // The completion event for D belongs to the derived class, so it subscribes its own
            // event to _pamsDataService_GetListCompleted.
            RegisterGetListCompletedEvent(_dataService);
        }

        protected abstract void RegisterGetListCompletedEvent(IEventBasedAsynchronousDataService dataService);

        private void _referenceCounter_CountChanged(object sender, EventArgs e)
        {
            // Only the step to exactly one consumer starts an immediate poll; higher counts leave
            // the running timer as it is.
            if (_referenceCounter.Count == 1 && _serverRoot.SessionToken != null && _serverRoot.SessionToken.IsHostNameValid)
            {
                this._pollTimer.Interval = TimeSpan.Zero;
                this._pollTimer.Start();
            }
            else if (_referenceCounter.Count == 0)
            {
                // With no consumers left, polling stops and any unfinished request is cancelled so
                // that its late reply is ignored.
                this._pollTimer.Stop();

                if (_currentStatus != null && !_currentStatus.Finished)
                {
                    CancelCurrentRequest();
                }
            }
        }

        private void Instance_ActiveSiteChanging(object sender, ActiveSiteChangingEventArgs e)
        {
            // The cache is saved for the site being left before ClearEntities wipes the data that
            // SaveCache would write.
            TrySaveCache();
            ClearEntities();
        }

        private void Instance_ActiveSiteChanged(object sender, EventArgs e)
        {
            // Loads the new site's cache, which may also replace _sourceIdentificationString, then
            // restarts polling for that site.
            TryLoadCache(ref _sourceIdentificationString);
            Invalidate();
        }

        private void Instance_ServerTokenChanged(object sender, EventArgs e)
        {
            // Data is cleared only when a non-null token comes from a different source than the
            // current data. With the same source the data is kept and incremental polling
            // continues.
            if (_serverRoot.SessionToken != null &&
                _serverRoot.SessionToken.GetIdentificationString() != _sourceIdentificationString)
            {
                ClearEntities();
                _sourceIdentificationString = _serverRoot.SessionToken.GetIdentificationString();
            }
            this.Invalidate();
        }

        private void Current_Exit(object sender, ExitEventArgs e)
        {
            TrySaveCache();
        }

        /// <summary>
        /// Forces a fresh poll. It cancels any pending request and resets the interval to zero,
        /// then starts the timer only when there are consumers and a valid session and stops it
        /// otherwise. Derived classes call it when their query inputs change.
        /// </summary>
        protected void Invalidate()
        {
            if (_currentStatus != null && !_currentStatus.Finished)
            {
                CancelCurrentRequest();
            }

            _pollTimer.Interval = TimeSpan.Zero;
            if (_referenceCounter.Count > 0 && _serverRoot.SessionToken != null && _serverRoot.SessionToken.IsHostNameValid)
            {
                this._pollTimer.Start();
            }
            else
            {
                this._pollTimer.Stop();
            }
        }

        private void _pollTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // The timer stays off while a request is pending; the completion handler or an
                // error branch turns it back on.
                _pollTimer.IsEnabled = false; // If the long poll is aborted
                // Success keeps the regular interval; the error paths below overwrite it with
                // _errorUpdateTimeSpan.
                this._pollTimer.Interval = _regularUpdateTimeSpan;

                if (_currentStatus != null && !_currentStatus.Finished)
                {
                    CancelCurrentRequest();
                }

                // A new Status is created for every request, so a reply carrying an older one no
                // longer matches in _pamsDataService_GetListCompleted.
                _currentStatus = _statusService.PushStatus(this);

                _currentToken = _serverRoot.SessionToken.Clone();
                SendAsyncRequest(_dataService, _currentStatus, _currentStatus);
            }
            catch (System.InvalidOperationException ex)
            {
                // null SessionToken
                _pollTimer.Interval = _errorUpdateTimeSpan;

                // The status is finished with the error text so it does not stay open, and the
                // timer retries after _errorUpdateTimeSpan.
                if (_currentStatus != null && !_currentStatus.Finished)
                {
                    _currentStatus.Finish(ex.Message);
                }

                _pollTimer.IsEnabled = true;
            }
            catch (Exception ex)
            {
                // Any other failure is recorded as a server error and reported as a warning, then
                // retried after _errorUpdateTimeSpan.
                _serverRoot.SetError(this, ex);
                _eventAggregator.GetEvent<ReportIssueEvent>().Publish(
                    new ReportIssueEventArgs(
                        this,
                        ex.Message,
                        "iControl",
                        IssueLevel.Warning,
                        ex));

                Trace.TraceError(ex.ToString());
                _pollTimer.Interval = _errorUpdateTimeSpan;

                _currentStatus.Finish(ex.Message);
                _pollTimer.IsEnabled = true;
            }
        }

        /// <summary>
        /// Clearing the field before Finish means any late reply whose UserState is the old status
        /// fails the equality check and is dropped. Callers must first check that the status is
        /// non-null and unfinished.
        /// </summary>
        private void CancelCurrentRequest()
        {
            Status tmp = _currentStatus;
            _currentStatus = null; // Keep null check before assignment
            tmp.Finish("Cancelled");
        }

        /// <summary>
        /// A load failure is reported as a warning and does not propagate, so Start and a site
        /// change still go on to Invalidate.
        /// </summary>
        private void TryLoadCache(ref string sourceIdentificationString)
        {
            try
            {
                LoadCache(ref sourceIdentificationString);
            }
            catch (Exception ex)
            {
                sourceIdentificationString = string.Empty;

                // Alert the user - will not break anything if we tell them that the cache failed to load
                _eventAggregator.GetEvent<ReportIssueEvent>().Publish(
                    new ReportIssueEventArgs(
                        this,
                        "Failed to load PAMS cache: " + ex.Message,
                        "iControl",
                        IssueLevel.Warning,
                        ex.ToString()));

                Trace.TraceError(ex.ToString());
            }
        }

        /// <summary>
        /// Save failures never propagate, so site changes and application exit always go ahead.
        /// </summary>
        private void TrySaveCache()
        {
            try
            {
                SaveCache(_sourceIdentificationString);
            }
            catch (IOException ex) when (ex.Message.Contains("being used by another process"))
            {
                // Typically in situation when changing site and older process has the file blocked
                // during a short period we get failure for the new one here.
                Trace.TraceWarning(ex.ToString());
            }
            catch (Exception ex)
            {
                _eventAggregator.GetEvent<ReportIssueEvent>().Publish(
                    new ReportIssueEventArgs(
                        this,
                        "Failed to save PAMS cache: " + ex.Message,
                        "iControl",
                        IssueLevel.Warning,
                        ex.ToString()));
                Trace.TraceError(ex.ToString());
            }
        }

        protected abstract void LoadCache(ref string sourceIdentificationString);

        protected abstract void SaveCache(string sourceIdentificationString);

        /// <summary>
        /// Replies whose UserState is not the current Status are ignored. On error it records and
        /// reports the failure, publishes QueryFailedEvent and switches to the error interval. On
        /// success it adds the entities and clears the server error. Either way it finishes the
        /// status and re-enables the timer for the next tick.
        /// </summary>
        protected void _pamsDataService_GetListCompleted(object sender, GetListCompletedEventArgs<D> e)
        {
            if (e.UserState == _currentStatus)
            {
                if (e.Error != null)
                {
                    _currentStatus.Epilog = e.Error.Message;
                    _serverRoot.SetError(this, e.Error);
                    Trace.TraceError(e.Error.ToString());
                    ReportExceptionHelper.HandleException(this, e.Error, _eventAggregator);
                    this._eventAggregator.GetEvent<QueryFailedEvent>().Publish(new QueryFailedEventArgs(this, e.Error, _currentToken));
                    _pollTimer.Interval = _errorUpdateTimeSpan;
                }
                else
                {
                    // Example: with a threshold of 5 s and an elapsed time of 7 s, an Information
                    // issue is published, and the entities are still added.
                    if (_currentStatus.Elapsed > Properties.Settings.Default.QueryTimeWarningThreshold)
                    {
                        _eventAggregator.GetEvent<ReportIssueEvent>().Publish(
                            new ReportIssueEventArgs(
                                this,
                                "Querying data from the PAMS Server took long",
                                "",
                                IssueLevel.Information,
                                string.Format("{0} took {1} s", _currentStatus.Message, _currentStatus.Elapsed.TotalSeconds)));
                    }
                    AddEntities(e.Entities, _currentStatus);
                    this._serverRoot.ClearError(this);
                }
                _currentStatus.Finish();
                // Re-enabling here means the next poll is timed from the end of this reply, not
                // from when the request was sent.
                this._pollTimer.IsEnabled = true;
            }
        }

        protected abstract void SendAsyncRequest(IEventBasedAsynchronousDataService dataService, Status status, object userState);

        protected abstract void AddEntities(System.Collections.Generic.IEnumerable<D> entities, Status status);

        protected abstract void ClearEntities();

        private static bool IsSystemNetException(Exception ex)
        {
            return ex is System.Net.WebException || ex is System.Net.Sockets.SocketException;
        }
    }
}
