/*
 * Keeps EventsCount, a bindable number of events held by the server root. In present mode it is
 * the full count; in past mode it counts only the events that started at or before the replay
 * time. ViewLoaded subscribes to time mode, replay time and event entity changes, takes a
 * reference on the events, and sets the full count. ViewUnloaded detaches the handlers and
 * releases the reference.
 */
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Linq;
using System.Windows.Threading;
using Microsoft.Practices.Prism.Regions;
using valtaZo.Sylar.Common;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views.Navigators.EventNavigator
{
    public class EventNavigatorHeaderViewModel : NotificationObject
    {
        #region Constructors

        public EventNavigatorHeaderViewModel(
            ServerRoot serverRoot,
            Root root,
            IEventAggregator eventAggregator
            )
        {
            _serverRoot = serverRoot;
            _root = root;
            _eventAggregator = eventAggregator;
        }
        #endregion
        #region Functions

        public void ViewLoaded()
        {
            RegisterEventHandlers();
            _serverRoot.EventsReferenceCounter.Increment(this);
            Reset();
        }

        public void ViewUnloaded()
        {
            UnregisterEventHandlers();
            _serverRoot.EventsReferenceCounter.Decrement(this);
        }

        private void RegisterEventHandlers()
        {
            _root.TimeModeChanged += Instance_TimeModeChanged;
            _root.ReplayTimeChanged += Instance_ReplayTimeChanged;
            _serverRoot.EventEntitiesChanged += ServerRoot_EventEntitiesChanged;
        }

        private void UnregisterEventHandlers()
        {
            _root.TimeModeChanged -= Instance_TimeModeChanged;
            _root.ReplayTimeChanged -= Instance_ReplayTimeChanged;
            _serverRoot.EventEntitiesChanged -= ServerRoot_EventEntitiesChanged;
        }

        private void ServerRoot_EventEntitiesChanged(object s, EntitiesChangedEventArgs<Event> e)
        {
            // A Clear sets the count to zero directly instead of querying Events; every other
            // change recounts through UpdateCount.
            if (e.Action == EntitiesChangedAction.Clear)
            {
                EventsCount = 0;
                return;
            }

            UpdateCount();
        }
        #endregion
        #region Fields
        private int _eventsCount = 0;
        private readonly ServerRoot _serverRoot;
        private readonly Root _root;
        private readonly IEventAggregator _eventAggregator;
        #endregion
        #region Properties

        /// <summary>
        /// Raises PropertyChanged only when the value actually differs.
        /// </summary>
        public int EventsCount
        {
            get { return _eventsCount; }
            set
            {
                if (value != _eventsCount)
                {
                    _eventsCount = value;
                    RaisePropertyChanged("EventsCount");
                }
            }
        }

        /// <summary>
        /// When true in present mode, UpdateCount leaves the count unchanged on entity changes; it
        /// has no effect in past mode.
        /// </summary>
        public bool IsBoundToDataCollection { get; set; }
        #endregion
        #region EventHandlers

        /// <summary>
        /// The start bound is inclusive: with a replay time of 12:00 and events starting at 11:00,
        /// 12:00 and 13:00, the count is 2.
        /// </summary>
        private void UpdateCount()
        {
            if (_root.TimeMode == TimeMode.Past)
            {
                var events = from ev in _serverRoot.Events
                             where ev.UtcStart <= _root.UtcReplayTime
                             select ev;

                EventsCount = events.Count();
            }
            else if (!IsBoundToDataCollection)
            {
                EventsCount = _serverRoot.Events.Count;
            }
        }

        private void Instance_TimeModeChanged(object sender, EventArgs e)
        {
            // A switch to Past does not recount here; the count is updated on the next replay time
            // change.
            if (_root.TimeMode == TimeMode.Present)
            {
                EventsCount = _serverRoot.Events.Count;
            }
        }

        private void Instance_ReplayTimeChanged(object sender, EventArgs e)
        {
            if (_root.TimeMode == TimeMode.Past)
            {
                var events = from ev in _serverRoot.Events
                             where ev.UtcStart <= _root.UtcReplayTime
                             select ev;

                EventsCount = events.Count();
            }
        }
        #endregion
        /// <summary>
        /// Sets the full count whatever the current time mode is.
        /// </summary>
        private void Reset()
        {
            EventsCount = _serverRoot.Events.Count;
        }
    }
}
