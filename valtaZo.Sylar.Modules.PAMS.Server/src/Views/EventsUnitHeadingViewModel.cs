/*
 * Keeps a sorted list of unacknowledged events for the region's current device and tracks the
 * highest severity among them. In Present mode the list comes from ServerRoot.LiveEvents and
 * follows that collection's changes. In Past mode it is rebuilt from Data.Events, the base-class
 * data, whenever replay time, device or event entities change. ViewLoaded and ViewUnloaded
 * subscribe and unsubscribe the handlers and register this instance with the reference counter for
 * the current time mode. On a time-mode switch, the registration moves from one counter to the
 * other. Each listed event has ev_PropertyChanged attached so that acknowledging it removes it.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Data;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    public class EventsUnitHeadingViewModel : DeviceContextViewModel
    {
        #region Fields

        private readonly ServerRoot _serverRoot;
        private readonly Root _root;
        /// <summary>
        /// This is the backing list for ActiveEvents, which only wraps it, so adds and removes here
        /// appear in the UI already sorted.
        /// </summary>
        private readonly ObservableCollection<Event> _activeEventCollection = new ObservableCollection<Event>();
        private readonly ListCollectionView _activeEvents;
        private byte _highestActiveEventSeverity;

        #endregion

        #region Constructors

        public EventsUnitHeadingViewModel(ServerRoot serverRoot, Root root)
            : base(serverRoot)
        {
            _serverRoot = serverRoot;
            _root = root;
            _activeEvents = new ListCollectionView(_activeEventCollection);
            // Severity descending comes first, then UtcStart descending. Events of severity 5 and
            // 2 list the 5 first, and among equal severities the newest start comes first.
            _activeEvents.SortDescriptions.Add(new SortDescription("Severity", ListSortDirection.Descending));
            _activeEvents.SortDescriptions.Add(new SortDescription("UtcStart", ListSortDirection.Descending));
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Handlers are attached before the counter is incremented. In Past mode the list is filled
        /// right away from history. In Present mode it is not filled here but by ResetLiveEvents
        /// and the live collection handler.
        /// </summary>
        public override void ViewLoaded(Microsoft.Practices.Prism.ObservableObject<object> context)
        {
            base.ViewLoaded(context);

            RegisterEventHandlers();
            if (_root.TimeMode == TimeMode.Present)
            {
                _serverRoot.LiveEventsReferenceCounter.Increment(this);
            }
            else
            {
                _serverRoot.EventsReferenceCounter.Increment(this);
                UpdatePastActiveEvents();
            }
        }

        /// <summary>
        /// The counter to decrement is chosen by the current mode. This matches the one incremented
        /// last, because the time-mode handler moves the registration on every switch while the
        /// view is loaded.
        /// </summary>
        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
            UnregisterEventHandlers();
            UnregisterEventHandlersAndClearEvents();

            if (_root.TimeMode == TimeMode.Present)
            {
                _serverRoot.LiveEventsReferenceCounter.Decrement(this);
            }
            else
            {
                _serverRoot.EventsReferenceCounter.Decrement(this);
            }
        }
        #endregion

        #region Event Handling

        private void RegisterEventHandlers()
        {
            _serverRoot.EventEntitiesChanged += ServerRoot_EventEntitiesChanged;
            _root.TimeModeChanged += Instance_TimeModeChanged;
            _root.ReplayTimeChanged += Instance_ReplayTimeChanged;
            _serverRoot.LiveEvents.CollectionChanged += LiveEvents_CollectionChanged;
        }

        private void UnregisterEventHandlers()
        {
            _serverRoot.EventEntitiesChanged -= ServerRoot_EventEntitiesChanged;
            _root.TimeModeChanged -= Instance_TimeModeChanged;
            _root.ReplayTimeChanged -= Instance_ReplayTimeChanged;
            _serverRoot.LiveEvents.CollectionChanged -= LiveEvents_CollectionChanged;
        }

        /// <summary>
        /// In Past mode with Data present, the list is rebuilt from history. In every other case,
        /// including Past mode with null Data, it is refilled from the live collection.
        /// </summary>
        protected override void OnDeviceChanged()
        {
            base.OnDeviceChanged();
            if (_root.TimeMode == TimeMode.Past && Data != null)
            {
                UpdatePastActiveEvents();
            }
            else
            {
                ResetLiveEvents();
            }
        }

        /// <summary>
        /// The list is rebuilt from the live collection, keeping only events of this device that
        /// are not acknowledged. With no device, it ends empty and the severity is 0.
        /// </summary>
        private void ResetLiveEvents()
        {
            UnregisterEventHandlersAndClearEvents();

            if (Device != null)
            {
                foreach (var ev in _serverRoot.LiveEvents.Where(e => e.Device == Device && !e.IsAcknowledged))
                {
                    _activeEventCollection.Add(ev);
                    ev.PropertyChanged += ev_PropertyChanged;
                }
            }

            // Severities 2, 5 and 3 give 5, and an empty list gives 0, since Max would throw on an
            // empty sequence.
            HighestActiveEventSeverity = _activeEventCollection.Any() ? _activeEventCollection.Max(e => e.Severity) : (byte)0;
        }

        /// <summary>
        /// Handlers are detached before clearing, so events that are dropped from the list no
        /// longer call ev_PropertyChanged.
        /// </summary>
        private void UnregisterEventHandlersAndClearEvents()
        {
            foreach (var ev in _activeEventCollection)
            {
                ev.PropertyChanged -= ev_PropertyChanged;
            }
            _activeEventCollection.Clear();
            HighestActiveEventSeverity = 0;
        }

        /// <summary>
        /// This only acts in Past mode. A Clear action empties the list, and any other action
        /// rebuilds it from Data.
        /// </summary>
        private void ServerRoot_EventEntitiesChanged(object sender, EntitiesChangedEventArgs<Event> e)
        {
            if (_root.TimeMode == TimeMode.Past)
            {
                if (e.Action == EntitiesChangedAction.Clear)
                {
                    UnregisterEventHandlersAndClearEvents();
                }
                else
                {
                    UpdatePastActiveEvents();
                }
            }
        }

        /// <summary>
        /// The refresh for the new mode runs first. Then this instance is moved from the events
        /// counter to the live events counter, or the other way, keeping exactly one registration
        /// per loaded view.
        /// </summary>
        private void Instance_TimeModeChanged(object sender, EventArgs e)
        {
            if (_root.TimeMode == TimeMode.Present)
            {
                ResetLiveEvents();
                _serverRoot.LiveEventsReferenceCounter.Increment(this);
                _serverRoot.EventsReferenceCounter.Decrement(this);
            }
            else
            {
                UpdatePastActiveEvents();
                _serverRoot.LiveEventsReferenceCounter.Decrement(this);
                _serverRoot.EventsReferenceCounter.Increment(this);
            }
        }

        private void Instance_ReplayTimeChanged(object sender, EventArgs e)
        {
            if (_root.TimeMode == TimeMode.Past)
            {
                UpdatePastActiveEvents();
            }
        }

        /// <summary>
        /// An event is active when UtcStart is at or before the replay time and it has no end or
        /// ends strictly after that time. With start 10, end 30: replay 10 includes it, and replay
        /// 30 excludes it. Nothing changes while Data is null.
        /// </summary>
        private void UpdatePastActiveEvents()
        {
            if (Data == null)
            {
                return;
            }

            UnregisterEventHandlersAndClearEvents();

            foreach (var ev in Data.Events)
            {
                if (ev.UtcStart <= _root.UtcReplayTime &&
                    (!ev.UtcEnd.HasValue || ev.UtcEnd.Value > _root.UtcReplayTime) &&
                    !ev.IsAcknowledged)
                {
                    ev.PropertyChanged += ev_PropertyChanged;
                    _activeEventCollection.Add(ev);
                }
            }

            // ActiveEvents returns the same view instance, so this notification prompts bindings
            // to re-read it after the rebuild.
            RaisePropertyChanged("ActiveEvents");
            HighestActiveEventSeverity = _activeEventCollection.Any() ? _activeEventCollection.Max(eec => eec.Severity) : (byte)0;
        }

        /// <summary>
        /// Only Present mode is handled. Added items of this device that are not acknowledged are
        /// appended, and matching removed items are dropped.
        /// </summary>
        private void LiveEvents_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_root.TimeMode == TimeMode.Past)
            {
                return;
            }

            if (Device != null)
            {
                if (e.NewItems != null)
                {
                    foreach (var ev in e.NewItems.Cast<Event>().Where(ee => ee.Device == Device && !ee.IsAcknowledged))
                    {
                        _activeEventCollection.Add(ev);
                        ev.PropertyChanged += ev_PropertyChanged;
                        // A new event can only raise the maximum, so a comparison is enough here.
                        if (ev.Severity > HighestActiveEventSeverity)
                        {
                            HighestActiveEventSeverity = ev.Severity;
                        }
                    }
                }

                if (e.OldItems != null)
                {
                    foreach (var ev in e.OldItems.Cast<Event>().Where(ee => ee.Device == Device && !ee.IsAcknowledged))
                    {
                        _activeEventCollection.Remove(ev);
                        ev.PropertyChanged -= ev_PropertyChanged;
                        // The removed event may have held the maximum, so the maximum is
                        // recomputed from what remains.
                        HighestActiveEventSeverity = _activeEventCollection.Any() ? _activeEventCollection.Max(ee => ee.Severity) : (byte)0;
                    }
                }
            }

            // A Reset carries no item lists, so the list is emptied here.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                UnregisterEventHandlersAndClearEvents();
                HighestActiveEventSeverity = 0;
            }
        }

        /// <summary>
        /// An event that turns acknowledged is detached and removed. The maximum is recomputed on
        /// any property change, so a change to an event's severity is also reflected.
        /// </summary>
        private void ev_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var ev = sender as Event;
            if (e.PropertyName == "IsAcknowledged" && ev.IsAcknowledged)
            {
                ev.PropertyChanged -= ev_PropertyChanged;
                _activeEventCollection.Remove(ev);
            }

            HighestActiveEventSeverity = _activeEventCollection.Any() ? _activeEventCollection.Max(ee => ee.Severity) : (byte)0;
        }
        #endregion

        #region Data Access 

        public ListCollectionView ActiveEvents
        {
            get { return _activeEvents; }
        }

        /// <summary>
        /// PropertyChanged is raised only when the value actually changes, so the repeated
        /// recomputations above do not cause redundant notifications.
        /// </summary>
        public byte HighestActiveEventSeverity
        {
            get
            {
                return _highestActiveEventSeverity;
            }
            set
            {
                if (value != _highestActiveEventSeverity)
                {
                    _highestActiveEventSeverity = value;
                    RaisePropertyChanged("HighestActiveEventSeverity");
                }
            }
        }
        #endregion
    }
}
