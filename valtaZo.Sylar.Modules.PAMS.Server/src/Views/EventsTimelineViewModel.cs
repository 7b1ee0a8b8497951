/*
 * Keeps the Events collection of a timeline in step with one device's server events, limited to
 * those that overlap the current time window. Loading subscribes to ServerRoot entity changes and
 * to ShowEventsEvent and increments ServerRoot's events reference counter; unloading reverses all
 * three, so the two calls must come in pairs. Changes to the device, the time window or the
 * entities all lead to SyncEvents, which edits Events in place.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;
using System.Collections.Generic;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    public class EventsTimelineViewModel : DeviceTimelineViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly ServerRoot _serverRoot;

        /// <summary>
        /// Starts false, so SyncEvents keeps Events empty until HandleShowEventsEvent receives a
        /// ShowEventsEvent for this device.
        /// </summary>
        private bool _showEvents;

        public ObservableCollection<Event> Events { get; } = new ObservableCollection<Event>();

        /// <summary>
        /// Upper limit on the number of items in Events. SyncEvents stops adding as soon as it
        /// reaches this count.
        /// </summary>
        public static readonly int MaxNumberOfEvents = 10_000;

        public EventsTimelineViewModel(IEventAggregator eventAggregator, ServerRoot serverRoot)
            : base(serverRoot)
        {
            _eventAggregator = eventAggregator;
            _serverRoot = serverRoot;
        }

        public override void ViewLoaded(Device device, Microsoft.Practices.Prism.ObservableObject<object> timelineStateRegionContext)
        {
            base.ViewLoaded(device, timelineStateRegionContext);
            RegisterEventHandlers();

            _serverRoot.EventsReferenceCounter.Increment(this);
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
            UnregisterEventHandlers();

            _serverRoot.EventsReferenceCounter.Decrement(this);
        }

        protected override void OnDeviceChanged()
        {
            base.OnDeviceChanged();
            // Cleared first, so events of the previous device do not survive the in-place sync.
            Events.Clear();
            SyncEvents();
        }

        protected override void OnTimeLineStatePropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnTimeLineStatePropertyChanged(e);
            SyncEvents();
        }

        protected override void OnTimelineStateChanged()
        {
            base.OnTimelineStateChanged();
            SyncEvents();
        }

        private void RegisterEventHandlers()
        {
            _serverRoot.EventEntitiesChanged += ServerRoot_EventEntitiesChanged;
            _eventAggregator.GetEvent<ShowEventsEvent>().Subscribe(HandleShowEventsEvent);
        }

        private void UnregisterEventHandlers()
        {
            _serverRoot.EventEntitiesChanged -= ServerRoot_EventEntitiesChanged;
            _eventAggregator.GetEvent<ShowEventsEvent>().Unsubscribe(HandleShowEventsEvent);
        }

        private void ServerRoot_EventEntitiesChanged(object sender, EntitiesChangedEventArgs<Event> e)
        {
            if (e.Action == EntitiesChangedAction.Clear)
                Events.Clear();
            else
                SyncEvents();
        }

        private void SyncEvents()
        {
            if (_showEvents)
            {
                if (Data != null && TimelineState != null)
                {
                    var start = TimelineState.UtcStartTime;
                    var end = TimelineState.UtcEndTime;

                    IEnumerable<Event> events = Data.Events
                                                    .Where(ev => OverlapsTimeSpan(start, end, ev));

                    // i walks through Events and the filtered data together. Items that match stay
                    // in place and only the differences are removed or inserted, which keeps bound
                    // views stable. Example: Events is [A, B, C], the overlapping data is [A, C],
                    // and B is now outside the window. A matches at 0; B fails the overlap test
                    // and is removed at 1; C then matches at 1, and i ends at 2.
                    int i = 0;

                    foreach (var ev in events)
                    {
                        while (Events.Count > i && !OverlapsTimeSpan(start, end, Events[i]))
                            Events.RemoveAt(i);

                        if (Events.Count <= i)
                            Events.Add(ev);
                        else if (Events[i] != ev)
                            Events.Insert(i, ev);

                        ++i;

                        if (i == MaxNumberOfEvents)
                            break;
                    }

                    // Removes everything past the last filled position, including items left over
                    // after the cap was reached.
                    while (Events.Count > i)
                        Events.RemoveAt(i);
                }
            }
            else
                Events.Clear();
        }

        private static bool OverlapsTimeSpan(DateTime start, DateTime end, Event ev)
        {
            // A missing start counts as open in the past and a missing end as still running. Both
            // tests are strict, so with a window of 10:00–11:00 an event that ends exactly at
            // 10:00 is left out.
            return (ev.UtcStart ?? DateTime.MinValue) < end && (ev.UtcEnd ?? DateTime.MaxValue) > start;
        }

        private void HandleShowEventsEvent(ShowEventsEventArgs e)
        {
            if (e.Device == Device)
            {
                _showEvents = true;
                SyncEvents();
            }
        }
    }
}
