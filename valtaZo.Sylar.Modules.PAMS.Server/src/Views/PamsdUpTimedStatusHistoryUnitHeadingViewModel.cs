/*
 * Keeps one record from the data's PamsdUpTimedStatusRecords series and exposes it for binding. In
 * Present mode the record is the series' last one. In Past mode it is the record found by
 * GetPastOrDefault for Root's UtcReplayTime and checked by WasActiveAtTime. Time-mode, replay-time
 * and history-change events drive the refresh; ViewLoaded attaches them and increments the
 * timed-status-history reference counter, and ViewUnloaded undoes both.
 */
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using System;
using System.Linq;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    public class PamsdUpTimedStatusHistoryUnitHeadingViewModel : PamsUnitContextViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly Root _root;
        private readonly ServerRoot _serverRoot;
        private PamsdUpTimedStatusRecord _pamsdUpTimedStatusRecord;

        public PamsdUpTimedStatusHistoryUnitHeadingViewModel(IEventAggregator eventAggregator, Root root,
                                                       ServerRoot serverRoot)
            : base(eventAggregator, serverRoot)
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

        protected override void OnDeviceChanged()
        {
            base.OnDeviceChanged();
            Update();
        }

        private void RegisterEventHandlers()
        {
            _root.TimeModeChanged += Instance_TimeModeChanged;
            _root.ReplayTimeChanged += Instance_ReplayTimeChanged;
            _serverRoot.TimedStatusHistoryChanged += ServerRoot_TimedStatusHistoryChanged;
        }

        private void UnregisterEventHandlers()
        {
            _root.TimeModeChanged -= Instance_TimeModeChanged;
            _root.ReplayTimeChanged -= Instance_ReplayTimeChanged;
            _serverRoot.TimedStatusHistoryChanged -= ServerRoot_TimedStatusHistoryChanged;
        }

        /// <summary>
        /// Only a switch into Present mode refreshes here; after a switch into Past mode the record
        /// stays as it was until a replay-time or history change arrives.
        /// </summary>
        private void Instance_TimeModeChanged(object sender, EventArgs e)
        {
            if (_root.TimeMode == TimeMode.Present)
            {
                UpdatePresentTimedStatusRecords();
            }
        }

        /// <summary>
        /// Runs the past lookup on every replay-time change, whatever the current TimeMode.
        /// </summary>
        private void Instance_ReplayTimeChanged(object sender, EventArgs e)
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

        /// <summary>
        /// Takes the series' last record whether or not its IsActive flag is set; with no Data the
        /// property is cleared.
        /// </summary>
        private void UpdatePresentTimedStatusRecords()
        {
            if (Data != null)
            {
                PamsdUpTimedStatusRecord = Data.PamsdUpTimedStatusRecords.Values.LastOrDefault();
            }
            else
            {
                PamsdUpTimedStatusRecord = null;
            }
        }

        private void UpdatePastTimedStatusRecords()
        {
            var utcReplayTime = _root.UtcReplayTime;
            if (Data != null)
            {
                // A new lookup is made when nothing is held, when the held record is no longer in
                // the series, or when it was not active at the replay time. Otherwise the same
                // instance is kept, so the setter raises no notification.
                if (PamsdUpTimedStatusRecord == null && Data != null || !Data.PamsdUpTimedStatusRecords.Values.Contains(PamsdUpTimedStatusRecord) || !WasActiveAtTime(PamsdUpTimedStatusRecord, utcReplayTime, Data.PamsdUpTimedStatusRecords))
                {
                    PamsdUpTimedStatusRecord = GetPastOrDefault(Data.PamsdUpTimedStatusRecords, utcReplayTime);
                }
            }
            else
            {
                PamsdUpTimedStatusRecord = null;
            }
        }

        /// <summary>
        /// Returns the record that TryGetLastEnabledAtOrBefore finds for time, but only if
        /// WasActiveAtTime accepts it; a failed lookup, or a record that had already ended, gives
        /// null.
        /// </summary>
        private static PamsdUpTimedStatusRecord GetPastOrDefault(TimedStatusSeries<PamsdUpTimedStatusRecord> timeSeries,
                                                           DateTime time)
        {
            PamsdUpTimedStatusRecord timedStatusRecord;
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
        /// Example: a record running from 09:00 to 10:00 is active at 09:30 but not at 10:30,
        /// unless it is the series' last record and still flagged active, which makes it
        /// open-ended. A record that starts after time is never active.
        /// </summary>
        private static bool WasActiveAtTime(PamsdUpTimedStatusRecord pamsdUpTimedStatusRecord, DateTime time, TimedStatusSeries<PamsdUpTimedStatusRecord> timeSeries)
        {
            if (pamsdUpTimedStatusRecord.UtcStart <= time)
            {
                return pamsdUpTimedStatusRecord.UtcEnd > time ||
                       IsActive(pamsdUpTimedStatusRecord, timeSeries) ;
            }
            return false;
        }

        private static bool IsActive(PamsdUpTimedStatusRecord pamsdUpTimedStatusRecord, TimedStatusSeries<PamsdUpTimedStatusRecord> timeSeries)
        {
            // Only the series' last record can count as still running, and only while its IsActive
            // flag is true.
            return pamsdUpTimedStatusRecord != null && (pamsdUpTimedStatusRecord.IsActive == true && timeSeries.Values.LastOrDefault() == pamsdUpTimedStatusRecord);
        }

        public PamsdUpTimedStatusRecord PamsdUpTimedStatusRecord
        {
            get { return _pamsdUpTimedStatusRecord; }
            set
            {
                // Notifies only when a different instance is assigned; changes made inside the
                // same record object raise nothing here.
                if (!ReferenceEquals(value, _pamsdUpTimedStatusRecord))
                {
                    _pamsdUpTimedStatusRecord = value;
                    this.RaisePropertyChanged("PamsdUpTimedStatusRecord");
                }
            }
        }
    }
}
