/*
 * Backs a navigator view that shows unacknowledged events in two collection views: ActiveEvents
 * over the server's live events, and PastActiveEvents over a local keyed collection rebuilt from
 * the server's full event set at the replay time. ViewLoaded and ViewUnloaded must be paired: they
 * subscribe to time-mode, replay-time and entity-change notifications and increment or decrement
 * the server reference counter for the current time mode. The time-mode handler swaps counters
 * when the mode flips. The GroupBy properties apply the same mutually exclusive grouping and sort
 * to both views, judged by the live view's group descriptions.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;

using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

using System.Windows.Data;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views.Navigators.ActiveEvent
{
    public class ActiveEventNavigatorViewModel : NotificationObject
    {
        public ActiveEventNavigatorViewModel(ServerRoot serverRoot, Root root, IEventAggregator eventAggregator)
        {
            GroupByNoneCommand = new DelegateCommand(ExecuteGroupByNone);

            _serverRoot = serverRoot;
            _root = root;
            _eventAggregator = eventAggregator;

            // The live view filters out acknowledged events and sorts by UtcStart ascending, the
            // same default order that ExecuteGroupByNone restores.
            _activeEvents = new ListCollectionView(_serverRoot.LiveEvents);
            _activeEvents.Filter = o => !((Event)o).IsAcknowledged;
            _activeEvents.SortDescriptions.Add(new SortDescription("UtcStart", ListSortDirection.Ascending));

            // The past view wraps _pastEvents, which is only filled in Past mode. Its filter also
            // hides entries that become acknowledged while they are still in the collection.
            _pastActiveEvents = new ListCollectionView(_pastEvents);
            _pastActiveEvents.Filter = o => !((Event)o).IsAcknowledged;
            _pastActiveEvents.SortDescriptions.Add(new SortDescription("UtcStart", ListSortDirection.Ascending));
        }

        #region Public Methods

        /// <summary>
        /// Handlers are attached before counting. In Past mode the list is filled at once, because
        /// the first replay-time change may come much later.
        /// </summary>
        public void ViewLoaded()
        {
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
        /// The counter that is decremented depends on the current mode, so it matches the one last
        /// incremented only because the time-mode handler swaps counters whenever the mode changes
        /// while the view is loaded.
        /// </summary>
        public void ViewUnloaded()
        {
            UnregisterEventHandlers();

            if (_root.TimeMode == TimeMode.Present)
            {
                _serverRoot.LiveEventsReferenceCounter.Decrement(this);
            }
            else
            {
                _serverRoot.EventsReferenceCounter.Decrement(this);
            }

            // Detaches per-event handlers so the server's events no longer call into this unloaded
            // view model.
            ClearPastEvents();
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

        /// <summary>
        /// Only Past mode reacts. Clear drops every entry, Remove drops just the named items, and
        /// any other action re-evaluates all events against the replay time.
        /// </summary>
        private void ServerRoot_EventEntitiesChanged(object sender, EntitiesChangedEventArgs<Event> e)
        {
            if (_root.TimeMode == TimeMode.Past)
            {
                if (e.Action == EntitiesChangedAction.Clear)
                {
                    ClearPastEvents();
                }
                else if (e.Action == EntitiesChangedAction.Remove)
                {
                    foreach (Event entity in e.ChangedItems)
                    {
                        RemoveEntity(entity);
                    }
                }
                else
                {
                    UpdatePastActiveEvents();
                }
            }
        }

        /// <summary>
        /// Clear the list of past events and their event handlers.
        /// </summary>
        private void ClearPastEvents()
        {

            // Each past entry had a PropertyChanged handler attached in AddEntity, and it is
            // removed before the list is emptied.
            foreach (Event entity in _pastEvents)
            {
                entity.PropertyChanged -= Entity_PropertyChanged;
            }

            _pastEvents.Clear();

        }

        /// <summary>
        /// Replay time only affects which events count as active in Past mode.
        /// </summary>
        private void Instance_ReplayTimeChanged(object sender, EventArgs e)
        {
            if (_root.TimeMode == TimeMode.Past)
            {
                UpdatePastActiveEvents();
            }
        }

        /// <summary>
        /// The handler treats every call as a real flip, mirroring the ViewLoaded/ViewUnloaded
        /// counting so each counter stays balanced for this instance.
        /// </summary>
        private void Instance_TimeModeChanged(object sender, EventArgs e)
        {
            if (_root.TimeMode == TimeMode.Present)
            {
                _serverRoot.LiveEventsReferenceCounter.Increment(this);
                _serverRoot.EventsReferenceCounter.Decrement(this);
                ClearPastEvents();
            }
            else
            {
                _serverRoot.LiveEventsReferenceCounter.Decrement(this);
                _serverRoot.EventsReferenceCounter.Increment(this);
                UpdatePastActiveEvents();

            }
        }

        /// <summary>
        /// Update past events based on the current replay time.
        /// </summary>
        private void UpdatePastActiveEvents()
        {
            // Active means started at or before replay time and not yet ended. Example: with start
            // 10:00 and end 10:30, a replay at 10:15 is active, while a replay at exactly 10:30
            // fails UtcEnd > replay and is excluded. A null end means the event is still open, and
            // a null start is never active.
            Func<Event, bool> predicate = ev =>
                ((ev.UtcEnd == null || ev.UtcEnd > _root.UtcReplayTime)
                    && (ev.UtcStart != null && ev.UtcStart <= _root.UtcReplayTime));

            // Adding runs before pruning, and both scan _serverRoot.Events. Entries that are no
            // longer in that set leave only through the Remove or Clear actions handled in
            // ServerRoot_EventEntitiesChanged.
            SetEvents(predicate);
            Prune(predicate);
        }

        /// <summary>
        /// Set the active events, based on the given predicate.
        /// </summary>
        private void SetEvents(Func<Event, bool> predicate)
        {
            foreach (Event ev in _serverRoot.Events.Where(ev => predicate(ev) && (!ev.IsAcknowledged)))
            {
                AddEntity(ev);
            }
        }

        private void Prune(Func<Event, bool> predicate)
        {
            // ToList takes a snapshot of the matches before RemoveEntity starts changing
            // _pastEvents.
            foreach (var p in _serverRoot.Events.Where(ev => !predicate(ev) || ev.IsAcknowledged).ToList())
            {
                RemoveEntity(p);
            }
        }

        private void AddEntity(Event entity)
        {
            Event pastEvent;

            // Entries are keyed by Id. An existing entry gets the fresh data copied into it, so
            // the view keeps the same item. Only a new entry gets a handler and a change
            // notification.
            if (_pastEvents.TryGetItem(entity.Id, out pastEvent))
            {
                entity.CopyTo(pastEvent);
            }
            else
            {
                _pastEvents.Add(entity);
                entity.PropertyChanged += Entity_PropertyChanged;
                RaisePropertyChanged("PastActiveEvents");
            }
        }

        private void RemoveEntity(Event entity)
        {
            // Removing an Id that was never added does nothing, so Prune may pass any non-matching
            // server event.
            if (_pastEvents.ContainsKey(entity.Id))
            {
                _pastEvents.Remove(entity.Id);
                entity.PropertyChanged -= Entity_PropertyChanged;
                RaisePropertyChanged("PastActiveEvents");
            }
        }

        /// <summary>
        /// In Present mode the live view's filter already hides acknowledged events. In Past mode
        /// an acknowledged event is dropped at once instead of waiting for the next replay-time
        /// change.
        /// </summary>
        private void Entity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_root.TimeMode == TimeMode.Present)
            {
                return;
            }

            if (e.PropertyName == "IsAcknowledged")
            {
                // The sender is always an entry in _pastEvents, because this handler is only
                // attached in AddEntity.
                var ev = sender as Event;

                if (ev.IsAcknowledged)
                {
                    RemoveEntity(ev);
                }
            }
        }

        #endregion

        #region Private Fields

        private readonly ICollectionView _activeEvents;
        private readonly ICollectionView _pastActiveEvents;
        private readonly IEventAggregator _eventAggregator;
        private readonly ServerRoot _serverRoot;
        private readonly Root _root;

        #endregion

        #region Protected Fields

        /// <summary>
        /// Keyed by Event.Id through the selector, which lets AddEntity and RemoveEntity look
        /// entries up by Id.
        /// </summary>
        protected readonly IndexedObservableCollection<Event, long> _pastEvents = new IndexedObservableCollection<Event, long>(T => T.Id);

        #endregion

        #region Public Properties
        public ICollectionView ActiveEvents
        {
            get
            {
                return _activeEvents;
            }
        }

        public ICollectionView PastActiveEvents
        {
            get
            {
                return _pastActiveEvents;
            }
        }

        public DelegateCommand GroupByNoneCommand { get; private set; }

        /// <summary>
        /// Each getter checks only _activeEvents, because both views are always changed together.
        /// Setting a value to false leaves the grouping in place and only raises notifications;
        /// clearing is done by GroupByNoneCommand.
        /// </summary>
        public bool GroupByDevice
        {
            get
            {
                return _activeEvents.GroupDescriptions.Any(g => ((PropertyGroupDescription)g).PropertyName == "Device.Name");
            }
            set
            {
                if (value != GroupByDevice)
                {
                    if (value)
                    {
                        // Group and sort descriptions are cleared first so that one grouping is
                        // active at a time. Sorting by the group key first keeps each group
                        // together and in order, and UtcStart orders the events inside each group.
                        _activeEvents.GroupDescriptions.Clear();
                        _activeEvents.GroupDescriptions.Add(new PropertyGroupDescription("Device.Name"));

                        _activeEvents.SortDescriptions.Clear();
                        _activeEvents.SortDescriptions.Add(new SortDescription("Device.Name", ListSortDirection.Ascending));
                        _activeEvents.SortDescriptions.Add(new SortDescription("UtcStart", ListSortDirection.Ascending));

                        _pastActiveEvents.GroupDescriptions.Clear();
                        _pastActiveEvents.GroupDescriptions.Add(new PropertyGroupDescription("Device.Name"));

                        _pastActiveEvents.SortDescriptions.Clear();
                        _pastActiveEvents.SortDescriptions.Add(new SortDescription("Device.Name", ListSortDirection.Ascending));
                        _pastActiveEvents.SortDescriptions.Add(new SortDescription("UtcStart", ListSortDirection.Ascending));
                    }

                    OnGroupByPropertyChanged();
                }
            }
        }

        public bool GroupByEventCode
        {
            get
            {
                return _activeEvents.GroupDescriptions.Any(g => ((PropertyGroupDescription)g).PropertyName == "EventCodeInfo.Name");
            }
            set
            {
                if (value != GroupByEventCode)
                {
                    if (value)
                    {
                        _activeEvents.GroupDescriptions.Clear();
                        _activeEvents.GroupDescriptions.Add(new PropertyGroupDescription("EventCodeInfo.Name"));

                        _activeEvents.SortDescriptions.Clear();
                        _activeEvents.SortDescriptions.Add(new SortDescription("EventCodeInfo.Name", ListSortDirection.Ascending));
                        _activeEvents.SortDescriptions.Add(new SortDescription("UtcStart", ListSortDirection.Ascending));

                        _pastActiveEvents.GroupDescriptions.Clear();
                        _pastActiveEvents.GroupDescriptions.Add(new PropertyGroupDescription("EventCodeInfo.Name"));

                        _pastActiveEvents.SortDescriptions.Clear();
                        _pastActiveEvents.SortDescriptions.Add(new SortDescription("EventCodeInfo.Name", ListSortDirection.Ascending));
                        _pastActiveEvents.SortDescriptions.Add(new SortDescription("UtcStart", ListSortDirection.Ascending));
                    }

                    OnGroupByPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Group labels go through VendorIdToVendorNameConverter, and the only sort is on UtcStart,
        /// with no sort key for vendor.
        /// </summary>
        public bool GroupByVendor
        {
            get
            {
                return _activeEvents.GroupDescriptions.Any(g => ((PropertyGroupDescription)g).PropertyName == "EventCodeInfo.VendorId");
            }
            set
            {
                if (value != GroupByVendor)
                {
                    if (value)
                    {
                        _activeEvents.GroupDescriptions.Clear();
                        _activeEvents.GroupDescriptions.Add(new PropertyGroupDescription("EventCodeInfo.VendorId", new VendorIdToVendorNameConverter()));

                        _activeEvents.SortDescriptions.Clear();
                        _activeEvents.SortDescriptions.Add(new SortDescription("UtcStart", ListSortDirection.Ascending));

                        _pastActiveEvents.GroupDescriptions.Clear();
                        _pastActiveEvents.GroupDescriptions.Add(new PropertyGroupDescription("EventCodeInfo.VendorId", new VendorIdToVendorNameConverter()));

                        _pastActiveEvents.SortDescriptions.Clear();
                        _pastActiveEvents.SortDescriptions.Add(new SortDescription("UtcStart", ListSortDirection.Ascending));
                    }

                    OnGroupByPropertyChanged();
                }
            }
        }

        public bool GroupByCategory
        {
            get
            {
                return _activeEvents.GroupDescriptions.Any(g => ((PropertyGroupDescription)g).PropertyName == "EventCodeInfo.Category");
            }
            set
            {
                if (value != GroupByCategory)
                {
                    if (value)
                    {
                        _activeEvents.GroupDescriptions.Clear();
                        _activeEvents.GroupDescriptions.Add(new PropertyGroupDescription("EventCodeInfo.Category", new EventCodeToEventCategoryConverter()));

                        _activeEvents.SortDescriptions.Clear();
                        _activeEvents.SortDescriptions.Add(new SortDescription("EventCodeInfo.Category", ListSortDirection.Ascending));
                        _activeEvents.SortDescriptions.Add(new SortDescription("UtcStart", ListSortDirection.Ascending));

                        _pastActiveEvents.GroupDescriptions.Clear();
                        _pastActiveEvents.GroupDescriptions.Add(new PropertyGroupDescription("EventCodeInfo.Category", new EventCodeToEventCategoryConverter()));

                        _pastActiveEvents.SortDescriptions.Clear();
                        _pastActiveEvents.SortDescriptions.Add(new SortDescription("EventCodeInfo.Category", ListSortDirection.Ascending));
                        _pastActiveEvents.SortDescriptions.Add(new SortDescription("UtcStart", ListSortDirection.Ascending));
                    }

                    OnGroupByPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Severity groups are sorted in descending order, so the highest severity value is listed
        /// first.
        /// </summary>
        public bool GroupBySeverity
        {
            get
            {
                return _activeEvents.GroupDescriptions.Any(g => ((PropertyGroupDescription)g).PropertyName == "EventCodeInfo.Severity");
            }
            set
            {
                if (value != GroupBySeverity)
                {
                    if (value)
                    {
                        _activeEvents.GroupDescriptions.Clear();
                        _activeEvents.GroupDescriptions.Add(new PropertyGroupDescription("EventCodeInfo.Severity", new SeverityToTextConverter()));

                        _activeEvents.SortDescriptions.Clear();
                        _activeEvents.SortDescriptions.Add(new SortDescription("EventCodeInfo.Severity", ListSortDirection.Descending));
                        _activeEvents.SortDescriptions.Add(new SortDescription("UtcStart", ListSortDirection.Ascending));

                        _pastActiveEvents.GroupDescriptions.Clear();
                        _pastActiveEvents.GroupDescriptions.Add(new PropertyGroupDescription("EventCodeInfo.Severity", new SeverityToTextConverter()));

                        _pastActiveEvents.SortDescriptions.Clear();
                        _pastActiveEvents.SortDescriptions.Add(new SortDescription("EventCodeInfo.Severity", ListSortDirection.Descending));
                        _pastActiveEvents.SortDescriptions.Add(new SortDescription("UtcStart", ListSortDirection.Ascending));
                    }

                    OnGroupByPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Restores the constructor's ungrouped, UtcStart-ascending state on both views.
        /// </summary>
        private void ExecuteGroupByNone()
        {
            _activeEvents.GroupDescriptions.Clear();

            _activeEvents.SortDescriptions.Clear();
            _activeEvents.SortDescriptions.Add(new SortDescription("UtcStart", ListSortDirection.Ascending));

            _pastActiveEvents.GroupDescriptions.Clear();

            _pastActiveEvents.SortDescriptions.Clear();
            _pastActiveEvents.SortDescriptions.Add(new SortDescription("UtcStart", ListSortDirection.Ascending));

            OnGroupByPropertyChanged();
        }

        /// <summary>
        /// All five flags are raised because turning one grouping on turns the others off.
        /// </summary>
        private void OnGroupByPropertyChanged()
        {
            RaisePropertyChanged("GroupByDevice");
            RaisePropertyChanged("GroupByEventCode");
            RaisePropertyChanged("GroupByVendor");
            RaisePropertyChanged("GroupByCategory");
            RaisePropertyChanged("GroupBySeverity");
        }

        #endregion

    }
}
