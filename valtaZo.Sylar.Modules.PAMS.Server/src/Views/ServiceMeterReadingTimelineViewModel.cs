/*
 * Maintains ServiceMeterReadings, an observable list of the current device's service meter
 * readings that lie strictly inside the visible timeline range, capped at
 * MaxNumberOfServiceMeterReadings. Loading attaches handlers for settings changes and the server
 * root's ServiceMeterHistoryChanged, and unloading detaches them. A count is held on
 * ServiceMeterHistoryReferenceCounter only while ShowServiceMeterReadingsOnTimeline is on.
 * History, device and timeline changes all lead to SyncServiceMeterReadings, except a Clear
 * action, which empties the list directly.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Practices.Prism.Events;

using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    public class ServiceMeterReadingTimelineViewModel : DeviceTimelineViewModel
    {
        /// <summary>
        /// Upper bound on the list size; the sync stops adding at this count and trims anything
        /// past it.
        /// </summary>
        public readonly int MaxNumberOfServiceMeterReadings = 10000;

        private readonly IEventAggregator _eventAggregator;
        private readonly ServerRoot _serverRoot;
        private readonly ObservableCollection<ServiceMeterReading> _serviceMeterReadings = new ObservableCollection<ServiceMeterReading>();

        public ServiceMeterReadingTimelineViewModel(IEventAggregator eventAggregator, ServerRoot serverRoot)
            : base(serverRoot)
        {
            _eventAggregator = eventAggregator;
            _serverRoot = serverRoot;
        }

        public override void ViewLoaded(Device device, Microsoft.Practices.Prism.ObservableObject<object> timelineStateRegionContext)
        {
            base.ViewLoaded(device, timelineStateRegionContext);
            RegisterEventHandlers();

            // The setting is read here at load and again at unload; Default_PropertyChanged
            // adjusts the count if it flips while the view is loaded.
            if (Properties.Settings.Default.ShowServiceMeterReadingsOnTimeline)
            {
                _serverRoot.ServiceMeterHistoryReferenceCounter.Increment(this);
            }
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
            UnregisterEventHandlers();

            if (Properties.Settings.Default.ShowServiceMeterReadingsOnTimeline)
            {
                _serverRoot.ServiceMeterHistoryReferenceCounter.Decrement(this);
            }
        }

        private void RegisterEventHandlers()
        {
            Properties.Settings.Default.PropertyChanged += Default_PropertyChanged;
            _serverRoot.ServiceMeterHistoryChanged += ServerRoot_ServiceMeterHistoryChanged;
        }

        private void UnregisterEventHandlers()
        {
            Properties.Settings.Default.PropertyChanged -= Default_PropertyChanged;
            _serverRoot.ServiceMeterHistoryChanged -= ServerRoot_ServiceMeterHistoryChanged;
        }

        /// <summary>
        /// Acts only on the ShowServiceMeterReadingsOnTimeline property. It increments when the
        /// setting becomes true and decrements when it becomes false. The handler is attached only
        /// between ViewLoaded and ViewUnloaded.
        /// </summary>
        private void Default_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Properties.Settings.ShowServiceMeterReadingsOnTimeline))
            {
                if (Properties.Settings.Default.ShowServiceMeterReadingsOnTimeline)
                {
                    _serverRoot.ServiceMeterHistoryReferenceCounter.Increment(this);
                }
                else
                {
                    _serverRoot.ServiceMeterHistoryReferenceCounter.Decrement(this);
                }
            }
        }

        private void ServerRoot_ServiceMeterHistoryChanged(object s, EntitiesChangedEventArgs<ServiceMeterReading> e)
        {
            // A Clear action empties the local list without a sync; any other action resyncs
            // against the current data.
            if (e.Action == EntitiesChangedAction.Clear)
            {
                _serviceMeterReadings.Clear();
            }
            else
            {
                SyncServiceMeterReadings();
            }
        }

        protected override void OnDeviceChanged()
        {
            base.OnDeviceChanged();
            // Clearing first makes the sync rebuild from an empty list, so readings of the
            // previous device are not merged with the new one's.
            _serviceMeterReadings.Clear();
            SyncServiceMeterReadings();
        }

        protected override void OnTimelineStateChanged()
        {
            base.OnTimelineStateChanged();
            SyncServiceMeterReadings();
        }

        /// <summary>
        /// Runs on any property change of the timeline state, such as the start or end moving, so
        /// the visible window is filtered again.
        /// </summary>
        protected override void OnTimeLineStatePropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnTimeLineStatePropertyChanged(e);
            SyncServiceMeterReadings();
        }

        /// <summary>
        /// Works only when both Data and TimelineState are set; otherwise the list is left as it
        /// is. For each in-range source reading in order, it first drops existing entries at the
        /// current index that fall outside the range. Then it appends, inserts a differing item, or
        /// keeps a match. For example, with range 10:00–11:00, existing [r1 at 09:30, r2 at 10:20]
        /// and in-range source [r2, r3 at 10:40]: r1 is removed, r2 matches at 0, and r3 is
        /// appended at 1, giving [r2, r3].
        /// </summary>
        private void SyncServiceMeterReadings()
        {
            if (Data != null && TimelineState != null)
            {
                DateTime start = TimelineState.UtcStartTime;
                DateTime end = TimelineState.UtcEndTime;

                var ents = Data.ServiceMeterReadings.Values.Where(ent => OverlapsTimeSpan(start, end, ent));

                var index = 0;

                foreach (var ent in ents)
                {
                    // remove any existing entities which don't overlap the currently visible portion of the timeline
                    while (_serviceMeterReadings.Count > index && !OverlapsTimeSpan(start, end, _serviceMeterReadings[index]))
                    {
                        _serviceMeterReadings.RemoveAt(index);
                    }

                    if (_serviceMeterReadings.Count <= index)
                    {
                        _serviceMeterReadings.Add(ent);
                    }
                    else if (_serviceMeterReadings[index] != ent)
                    {
                        _serviceMeterReadings.Insert(index, ent);
                    }
                    ++index;

                    // Once the cap is reached, the remaining source readings are skipped and the
                    // trailing loop removes everything from this index on.
                    if (index == MaxNumberOfServiceMeterReadings)
                    {
                        break;
                    }
                }

                while (_serviceMeterReadings.Count > index)
                {
                    _serviceMeterReadings.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Both bounds are exclusive: with start 10:00 and end 11:00, a reading at exactly 10:00 or
        /// 11:00 is left out and one at 10:30 is kept.
        /// </summary>
        private static bool OverlapsTimeSpan(DateTime start, DateTime end, ServiceMeterReading ent)
        {
            // check if ent contained within given start, end
            return ent.UtcTimestamp < end && ent.UtcTimestamp > start;
        }

        /// <summary>
        /// Read-only property; the contents change only in place, through the sync and the clear
        /// paths above.
        /// </summary>
        public ObservableCollection<ServiceMeterReading> ServiceMeterReadings
        {
            get { return _serviceMeterReadings; }
        }
    }
}
