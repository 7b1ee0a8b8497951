/*
 * Counts the active events for one device, in three severity bands, for a dashboard cell. In live
 * mode the set of active events follows changes to ServerRoot.LiveEvents. In replay mode it is
 * rebuilt from ServerRoot.Events at each replay time change, and a time mode change clears it.
 * BindDevice must run before any updates arrive and UnbindDevice must run afterwards to detach the
 * three handlers. Each change ends in ModifyEventCounts, which recounts the bands and raises
 * change notifications for UEvents, HEvents and LEvents.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Properties;


namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Columns
{
    public class EventCountsCellViewModel : DataCellViewModelBase
    {
        public int _uActiveEvents = new int();
        public int _hActiveEvents = new int();
        public int _lActiveEvents = new int();

        private readonly Root _root;
        private readonly ITimeService _timeService;

        /// <summary>
        /// Holds only the events whose device name matches this cell's device, with no duplicates;
        /// AddEvent and RemoveEvent keep it that way.
        /// </summary>
        private ObservableCollection<Event> _activeEvents = new ObservableCollection<Event>();

        public EventCountsCellViewModel(Device device, ServerRoot serverRoot, Root root, ITimeService timeService)
            : base (device, serverRoot)
        {
            _root = root;
            _timeService = timeService;
        }

        /// <summary>
        /// Seeds the set from the current live events before subscribing, so the first counts shown
        /// already reflect the current state.
        /// </summary>
        public override void BindDevice()
        {
            foreach (Event ev in _serverRoot.LiveEvents)
            {
                AddEvent(ev);
            }

            // Refresh event counts
            ModifyEventCounts();
            // Each subscription here has a matching removal in UnbindDevice; calling BindDevice
            // twice without unbinding would attach the handlers twice.
            _serverRoot.LiveEvents.CollectionChanged += LiveEvents_CollectionChanged;
            _root.TimeModeChanged += EventCounts_TimeModeChanged;
            _root.ReplayTimeChanged += EventCounts_ReplayTimeChanged;
        }


        public override void UnbindDevice()
        {
            _serverRoot.LiveEvents.CollectionChanged -= LiveEvents_CollectionChanged;
            _root.TimeModeChanged -= EventCounts_TimeModeChanged;
            _root.ReplayTimeChanged -= EventCounts_ReplayTimeChanged;
        }

        /// <summary>
        /// Adds or Removes events to/from the ActiveEvents collection
        /// </summary>
        private void LiveEvents_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // In past mode, live changes are ignored, so that replay results are not mixed with
            // live events.
            if (_root.TimeMode == TimeMode.Past)
                return;

            // Adds events
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (Event ev in e.NewItems.Cast<Event>())
                {
                    AddEvent(ev);
                }
            }

            // Removes events
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (Event ev in e.OldItems.Cast<Event>())
                {
                    RemoveEvent(ev);
                }
            }

            // Refresh event collection if the live events collection is reset
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // A Reset carries no item lists, so the set is simply emptied.
                Clear();
            }

            ModifyEventCounts();
        }

        /// <summary>
        /// Defines what happens when TimeMode is changed (Live or Replay)
        /// </summary>
        private void EventCounts_TimeModeChanged(object sender, EventArgs e)
        {
            // Clearing first means that past mode starts empty until the next replay time change
            // fills the set.
            Clear();

            if (_root.TimeMode == TimeMode.Present)
            {
                foreach (Event ev in _serverRoot.LiveEvents)
                {
                    AddEvent(ev);
                }
                ModifyEventCounts();
            }
        }

        /// <summary>
        /// Defines what happens when replay time is changed
        /// Replay events are replayed against the main events collection
        /// </summary>
        private void EventCounts_ReplayTimeChanged(object sender, EventArgs e)
        {
            // Replay changes only matter in past mode.
            if (_root.TimeMode == TimeMode.Present)
                return;

            // Query for currently active events
            Func<Event, bool> replayPredicate =
                (ev) =>
                    ev.UtcStart <= _root.UtcReplayTime && ev.UtcEnd > _root.UtcReplayTime;

            // Add active events
            SetEvents(replayPredicate);

            // Stop active events that have been reset
            Prune(replayPredicate);

            ModifyEventCounts();
        }

        /// <summary>
        /// Zeroes the counts through the setters, which raise no notifications; callers follow up
        /// with ModifyEventCounts when the display must update.
        /// </summary>
        private void Clear()
        {
            ActiveEvents.Clear();
            UEvents = 0;
            HEvents = 0;
            LEvents = 0;
        }

        private void SetEvents(Func<Event, bool> predicate)
        {
            // Get currently active events
            IEnumerable<Event> queriedEvents = _serverRoot.Events.Where(predicate);

            foreach (Event ev in queriedEvents)
            {
                AddEvent(ev);
            }
        }

        /// <summary>
        /// Removes events from ActiveEvents collection that no longer match the conditions in a predicate
        /// </summary>
        /// <param name="predicate"></param>
        private void Prune(Func<Event, bool> predicate)
        {
            // Get events that don't match the predicate
            IEnumerable<Event> evToPrune = _activeEvents.Where(ev => !predicate(ev)).ToList();

            // Stop active events that have been reset
            foreach (Event ev in evToPrune)
            {
                RemoveEvent(ev);
            }
        }

        private void RemoveEvent( Event ev )
        {
            // Devices are matched by Name, not Id, so two devices with the same name would share
            // counts.
            if (ev.Device.Name != _device.Name)
            {
                return;
            }

            ActiveEvents.Remove(ev);
        }

        private void AddEvent( Event ev )
        {
            if (ev.Device.Name != _device.Name)
            {
                return;
            }

            if (ActiveEvents.Contains(ev))
            {
                return;
            }

            ActiveEvents.Add(ev);
        }

        /// <summary>
        /// Sorts severities into bands: 192 and above counts as U, 128 to 191 as H, and below 128
        /// as L. For example, severities 200, 150 and 50 give one count in each band.
        /// </summary>
        private void ModifyEventCounts()
        {            
            _uActiveEvents = 0;
            _hActiveEvents = 0;
            _lActiveEvents = 0;

            foreach (Event ev in ActiveEvents)
            {
                if (ev.Severity >= 192)
                    _uActiveEvents++;

                if (ev.Severity < 192 && ev.Severity >= 128)
                    _hActiveEvents++;

                if (ev.Severity < 128)
                    _lActiveEvents++;
            }

            // Raises notifications for all three counts even when none of them changed.
            OnCountChanged();
        }

        public int UEvents
        {
            get { return _uActiveEvents; }
            set { _uActiveEvents = value; }
        }

        public int HEvents
        {
            get { return _hActiveEvents; }
            set { _hActiveEvents = value; }
        }

        public int LEvents
        {
            get { return _lActiveEvents; }
            set { _lActiveEvents = value; }
        }

        public ObservableCollection<Event> ActiveEvents
        {
            get { return _activeEvents; }
            set { _activeEvents = value; }
        }

        private void OnCountChanged()
        {
            RaisePropertyChanged("UEvents");
            RaisePropertyChanged("HEvents");
            RaisePropertyChanged("LEvents");
        }
    }
}
