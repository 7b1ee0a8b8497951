/*
 * Adds up how long the selected unit spent working and idle, from the time-span service's start
 * time up to the root's maximum display time, and exposes both sums and their total for binding.
 * Update rebuilds the sums from scratch whenever the replay time, the chosen time span, the timed
 * status history or the selected device changes. ViewLoaded attaches those handlers and increments
 * the server root's timed-status-history reference counter with this instance. ViewUnloaded undoes
 * both, so the two calls must stay paired.
 */
using System;
using System.Linq;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal class UtilisationUnitTimelineSummaryViewModel : PamsUnitContextViewModel
    {
        private TimeSpan _workingTime;
        private TimeSpan _idleTime;

        public UtilisationUnitTimelineSummaryViewModel(ServerRoot serverRoot, IEventAggregator eventAggregator, ITimeSpanService timeSpanService)
            : base(eventAggregator, serverRoot)
        {
            _serverRoot = serverRoot;
            _eventAggregator = eventAggregator;
            _timeSpanService = timeSpanService;
        }

        public override void ViewLoaded(ObservableObject<object> context)
        {
            base.ViewLoaded(context);
            RegisterEventHandlers();

            // Keyed by this instance and balanced by the Decrement in ViewUnloaded.
            _serverRoot.TimedStatusHistoryReferenceCounter.Increment(this);
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
            UnregisterEventHandlers();

            _serverRoot.TimedStatusHistoryReferenceCounter.Decrement(this);
        }

        /// <summary>
        /// All three sources lead to Update, so the handlers carry no state of their own.
        /// </summary>
        void RegisterEventHandlers()
        {
            Root.Instance.ReplayTimeChanged += Instance_DisplayTimeChanged;
            _timeSpanService.Changed += _timeSpanService_Changed;
            _serverRoot.TimedStatusHistoryChanged += ServerRoot_TimedStatusHistoryChanged;
        }

        void UnregisterEventHandlers()
        {
            Root.Instance.ReplayTimeChanged -= Instance_DisplayTimeChanged;
            _timeSpanService.Changed -= _timeSpanService_Changed;
            _serverRoot.TimedStatusHistoryChanged -= ServerRoot_TimedStatusHistoryChanged;
        }

        protected override void OnDeviceChanged()
        {
            base.OnDeviceChanged();
            Update();
        }

        private void Instance_DisplayTimeChanged(object sender, EventArgs e)
        {
            Update();
        }

        private void _timeSpanService_Changed(object sender, TimeSpanChangedArgs e)
        {
            Update();
        }

        void ServerRoot_TimedStatusHistoryChanged(object sender, EntitiesChangedEventArgs<TimedStatusRecord> obj)
        {
            Update();
        }

        /// <summary>
        /// Each record is clipped to the window before its length is added. For example, with a
        /// window of 08:00 to 10:00, a Working record from 07:30 to 08:45 starts at max(08:00,
        /// 07:30) = 08:00 and lasts min(10:00, 08:45) - 08:00 = 45 minutes.
        /// </summary>
        void Update()
        {
            var workingTime = TimeSpan.Zero;
            var idleTime = TimeSpan.Zero;

            var timeSpanUtcStartTime = _timeSpanService.TryGetUtcStartTime();

            // With no unit data or no start time, both totals fall back to zero instead of keeping
            // stale values.
            if (Data != null && timeSpanUtcStartTime.HasValue)
            {
                var timeSpanUtcEndTime = Root.Instance.MaximumUtcDisplayTime;

                // Only records that overlap the window pass. A record whose UtcStart or UtcEnd is
                // null fails the lifted comparison and is skipped.
                foreach (var record in Data.UtilisationTimedStatusRecords.Values.Where(u => u.UtcEnd > timeSpanUtcStartTime && u.UtcStart < timeSpanUtcEndTime))
                {
                    var start = Max(timeSpanUtcStartTime.Value, record.UtcStart ?? DateTime.MinValue);
                    var duration = Min(timeSpanUtcEndTime, record.UtcEnd ?? DateTime.MaxValue) - start;

                    // States other than Working and Idle add nothing, so TotalTime can be shorter
                    // than the window.
                    if (record.State == UtilisationState.Working)
                        workingTime = workingTime.Add(duration);
                    else if (record.State == UtilisationState.Idle)
                        idleTime = idleTime.Add(duration);
                }
            }

            // The setters raise notifications only on a real change, so calling Update repeatedly
            // is cheap for bound views.
            WorkingTime = workingTime;
            IdleTime = idleTime;
        }

        DateTime Max(DateTime t1, DateTime t2)
        {
            return t1 > t2 ? t1 : t2;
        }

        DateTime Min(DateTime t1, DateTime t2)
        {
            return t1 < t2 ? t1 : t2;
        }

        public TimeSpan WorkingTime
        {
            get { return _workingTime; }
            set
            {
                if (value != _workingTime)
                {
                    _workingTime = value;
                    RaisePropertyChanged("WorkingTime");
                    // TotalTime has no setter of its own, so both component setters must announce
                    // it.
                    RaisePropertyChanged("TotalTime");
                }
            }
        }

        public TimeSpan IdleTime
        {
            get { return _idleTime; }
            set
            {
                if (value != _idleTime)
                {
                    _idleTime = value;
                    RaisePropertyChanged("IdleTime");
                    RaisePropertyChanged("TotalTime");
                }
            }
        }

        public TimeSpan TotalTime
        {
            get { return _idleTime + _workingTime; }
        }

        private readonly ServerRoot _serverRoot;
        private readonly IEventAggregator _eventAggregator;
        private readonly ITimeSpanService _timeSpanService;
    }
}
