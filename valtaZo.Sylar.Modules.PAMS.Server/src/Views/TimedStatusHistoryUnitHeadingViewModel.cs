/*
 * Shows the current activity, delay, operator and utilisation status records for the device's
 * data, one bindable property per series. In Present mode each property takes the series' last
 * record if it is flagged active. In Past mode each takes the record active at Root's
 * UtcReplayTime, keeping the one already held when it still qualifies. Root's time-mode and
 * replay-time events and ServerRoot's history changes drive the refresh; ViewLoaded attaches them
 * and increments the timed-status-history reference counter, and ViewUnloaded undoes both.
 */
using System;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal class TimedStatusHistoryUnitHeadingViewModel : DeviceContextViewModel
    {
        private IEventAggregator _eventAggregator;
        private readonly Root _root;
        private readonly ServerRoot _serverRoot;
        private OperatorTimedStatusRecord _operatorTimedStatusRecord;
        private ActivityTimedStatusRecord _activityTimedStatusRecord;
        private DelayTimedStatusRecord _delayTimedStatusRecord;
        private UtilisationRecord _utilisationTimedStatusRecord;

        public TimedStatusHistoryUnitHeadingViewModel(IEventAggregator eventAggregator, Root root,
                                                       ServerRoot serverRoot)
            : base(serverRoot)
        {
            _eventAggregator = eventAggregator;
            _root = root;
            _serverRoot = serverRoot;
        }

        public override void ViewLoaded(ObservableObject<object> context)
        {
            base.ViewLoaded(context);
            RegisterEventHandlers();
            _serverRoot.TimedStatusHistoryReferenceCounter.Increment(this);
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
            UnregisterEventHandlers();
            _serverRoot.TimedStatusHistoryReferenceCounter.Decrement(this);
        }

        /// <summary>
        /// Recomputes all four records for the current time mode after the device changes.
        /// </summary>
        protected override void OnDeviceChanged()
        {
            base.OnDeviceChanged();
            Update();
        }

        private void RegisterEventHandlers()
        {
            _root.TimeModeChanged += _root_TimeModeChanged;
            _root.ReplayTimeChanged += _root_ReplayTimeChanged;
            _serverRoot.TimedStatusHistoryChanged += ServerRoot_TimedStatusHistoryChanged;
        }

        private void UnregisterEventHandlers()
        {
            _root.TimeModeChanged -= _root_TimeModeChanged;
            _root.ReplayTimeChanged -= _root_ReplayTimeChanged;
            _serverRoot.TimedStatusHistoryChanged -= ServerRoot_TimedStatusHistoryChanged;
        }

        /// <summary>
        /// Only a switch into Present mode refreshes; after entering Past mode the records wait for
        /// the next replay-time or history change.
        /// </summary>
        private void _root_TimeModeChanged(object sender, EventArgs e)
        {
            if (_root.TimeMode == TimeMode.Present)
            {
                UpdatePresentTimedStatusRecords();
            }
        }

        /// <summary>
        /// Runs the past lookup on every replay-time change, whatever the current TimeMode.
        /// </summary>
        private void _root_ReplayTimeChanged(object sender, EventArgs e)
        {
            UpdatePastTimedStatusRecords();
        }

        private void ServerRoot_TimedStatusHistoryChanged(object sender, EntitiesChangedEventArgs<TimedStatusRecord> obj)
        {
            Update();
        }

        private void Update()
        {
            if (_root.TimeMode == TimeMode.Present)
            {
                UpdatePresentTimedStatusRecords();
            }
            else
            {
                UpdatePastTimedStatusRecords();
            }
        }

        private void UpdatePresentTimedStatusRecords()
        {
            // With no Data the four properties keep their previous values rather than being
            // cleared.
            if (Data == null)
            {
                return;
            }

            ActivityTimedStatusRecord = GetLastIfActiveOrDefault(Data.ActivityTimedStatusRecords);
            DelayTimedStatusRecord = GetLastIfActiveOrDefault(Data.DelayTimedStatusRecords);
            OperatorTimedStatusRecord = GetLastIfActiveOrDefault(Data.OperatorTimedStatusRecords);
            UtilisationTimedStatusRecord = GetLastIfActiveOrDefault(Data.UtilisationTimedStatusRecords);
        }

        /// <summary>
        /// Returns the series' last record only when its IsActive flag is true; an empty series, or
        /// a last record not flagged active, gives null.
        /// </summary>
        private static T GetLastIfActiveOrDefault<T>(TimedStatusSeries<T> timeSeries) where T : TimedStatusRecord
        {
            var last = timeSeries.Values.LastOrDefault();

            if (last != null)
            {
                if (last.IsActive == true)
                {
                    return last;
                }
            }
            return null;
        }

        private void UpdatePastTimedStatusRecords()
        {
            // The replay time is read once, so all four series are judged against the same
            // instant.
            var utcReplayTime = _root.UtcReplayTime;
            if (Data == null)
            {
                return;
            }

            // Each series is handled the same way. The held record is kept if it is still in the
            // series and was active at the replay time, which keeps the same instance and avoids a
            // notification. Otherwise a new lookup replaces it, possibly with null.
            if (ActivityTimedStatusRecord == null || !Data.ActivityTimedStatusRecords.Values.Contains(ActivityTimedStatusRecord) || !WasActiveAtTime(ActivityTimedStatusRecord, utcReplayTime, Data.ActivityTimedStatusRecords))
            {
                ActivityTimedStatusRecord = GetPastOrDefault(Data.ActivityTimedStatusRecords, utcReplayTime);
            }

            if (DelayTimedStatusRecord == null || !Data.DelayTimedStatusRecords.Values.Contains(DelayTimedStatusRecord) || !WasActiveAtTime(DelayTimedStatusRecord, utcReplayTime, Data.DelayTimedStatusRecords))
            {
                DelayTimedStatusRecord = GetPastOrDefault(Data.DelayTimedStatusRecords, utcReplayTime);
            }

            if (OperatorTimedStatusRecord == null || !Data.OperatorTimedStatusRecords.Values.Contains(OperatorTimedStatusRecord) || !WasActiveAtTime(OperatorTimedStatusRecord, utcReplayTime, Data.OperatorTimedStatusRecords))
            {
                OperatorTimedStatusRecord = GetPastOrDefault(Data.OperatorTimedStatusRecords, utcReplayTime);
            }

            if (UtilisationTimedStatusRecord == null || !Data.UtilisationTimedStatusRecords.Values.Contains(UtilisationTimedStatusRecord) || !WasActiveAtTime(UtilisationTimedStatusRecord, utcReplayTime, Data.UtilisationTimedStatusRecords))
            {
                UtilisationTimedStatusRecord = GetPastOrDefault(Data.UtilisationTimedStatusRecords, utcReplayTime);
            }
        }

        /// <summary>
        /// Returns the record that TryGetLastEnabledAtOrBefore finds at or before time, but only if
        /// WasActiveAtTime accepts it; a failed lookup, or a record that had already ended, gives
        /// null. The index it finds is not used.
        /// </summary>
        private static T GetPastOrDefault<T>(TimedStatusSeries<T> timeSeries, DateTime time) where T : TimedStatusRecord
        {
            T timedStatusRecord;
            int index;
            if (timeSeries.TryGetLastEnabledAtOrBefore(time, out index, out timedStatusRecord))
            {
                if (WasActiveAtTime(timedStatusRecord, time, timeSeries))
                {
                    return timedStatusRecord;
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike the Present-mode check, this also requires IsEnabled. Example: an enabled record
        /// from 09:00 to 10:00 is active at 09:30. At 10:30 it counts only if it is the series'
        /// last record and flagged active, so the newest running record stays open-ended. A record
        /// that starts after time never counts.
        /// </summary>
        private static bool WasActiveAtTime<T>(T timedStatusRecord, DateTime time, TimedStatusSeries<T> timeSeries) where T : TimedStatusRecord
        {
            if (timedStatusRecord.UtcStart <= time)
            {
                return (timedStatusRecord.UtcEnd > time ||
                        IsActive(timedStatusRecord, timeSeries))
                       && timedStatusRecord.IsEnabled;
            }
            return false;
        }

        private static bool IsActive<T>(T timedStatusRecord, TimedStatusSeries<T> timeSeries) where T : TimedStatusRecord
        {
            // Only the series' last record can be treated as still running, and only while
            // IsActive is true.
            return timedStatusRecord != null && (timedStatusRecord.IsActive == true && timeSeries.Values.LastOrDefault() == timedStatusRecord);
        }

        /// <summary>
        /// Each of the four setters notifies only when a different instance is assigned; edits
        /// inside the same record object raise nothing here.
        /// </summary>
        public OperatorTimedStatusRecord OperatorTimedStatusRecord
        {
            get { return _operatorTimedStatusRecord; }
            set
            {
                if (!ReferenceEquals(value, _operatorTimedStatusRecord))
                {
                    _operatorTimedStatusRecord = value;
                    RaisePropertyChanged("OperatorTimedStatusRecord");
                }
            }
        }

        public ActivityTimedStatusRecord ActivityTimedStatusRecord
        {
            get { return _activityTimedStatusRecord; }
            set
            {
                if (!ReferenceEquals(value, _activityTimedStatusRecord))
                {
                    _activityTimedStatusRecord = value;
                    RaisePropertyChanged("ActivityTimedStatusRecord");
                }
            }
        }

        public DelayTimedStatusRecord DelayTimedStatusRecord
        {
            get { return _delayTimedStatusRecord; }
            set
            {
                if (!ReferenceEquals(value, _delayTimedStatusRecord))
                {
                    _delayTimedStatusRecord = value;
                    RaisePropertyChanged("DelayTimedStatusRecord");
                }
            }
        }

        public UtilisationRecord UtilisationTimedStatusRecord
        {
            get { return _utilisationTimedStatusRecord; }
            set
            {
                if (!ReferenceEquals(value, _utilisationTimedStatusRecord))
                {
                    _utilisationTimedStatusRecord = value;
                    RaisePropertyChanged("UtilisationTimedStatusRecord");
                }
            }
        }
    }
}
