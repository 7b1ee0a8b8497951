/*
 * Keeps one EventCodeViewModel for each EventCodeInfo found among the server's events, each
 * holding the events that carry that code, and exposes them through a sorted, optionally grouped
 * collection view. While the view is loaded, the models follow the server's Events collection
 * through CollectionChanged. ViewLoaded subscribes and rebuilds from scratch; ViewUnloaded
 * unsubscribes, so loads and unloads must pair. Grouping by vendor, category or severity is
 * exclusive, and the commands copy the code selection into the ShowEvents flags of the master-data
 * event codes.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views.Navigators.EventFilter
{
    public class EventFilterNavigatorViewModel : NotificationObject
    {
        private readonly ServerRoot _serverRoot;
        /// <summary>
        /// Holds at most one model per EventCodeInfo. Only FindOrAddNewEventCodeModel adds to it,
        /// which keeps SingleOrDefault from meeting duplicates.
        /// </summary>
        private readonly ObservableCollection<EventCodeViewModel> _eventCodeModelCollection = new ObservableCollection<EventCodeViewModel>();
        private readonly ICollectionView _eventCodeModelView;

        public EventFilterNavigatorViewModel(ServerRoot serverRoot)
        {
            _serverRoot = serverRoot;

            GroupByNoneCommand = new DelegateCommand(ExecuteGroupByNone);
            HideEventsWithSelectedEventCodesCommand = new DelegateCommand(ExecuteHideEventsWithSelectedEventCodes);
            ShowEventsWithSelectedEventCodesCommand = new DelegateCommand(ExecuteShowEventsWithSelectedEventCodes);
            ShowOnlyEventsWithSelectedEventCodesCommand = new DelegateCommand(ExecuteShowOnlyEventsWithSelectedEventCodes);
            ShowAllEventsCommand = new DelegateCommand(ExecuteShowAllEvents);

            // The view wraps the collection, so grouping and sorting change only presentation.
            // Entries are ordered by code name, with a severity sort put ahead of it while grouped
            // by severity.
            _eventCodeModelView = new ListCollectionViewEx(_eventCodeModelCollection);
            _eventCodeModelView.SortDescriptions.Add(new SortDescription("EventCodeInfo.Name", ListSortDirection.Ascending));
        }

        private void RegisterEventHandlers()
        {
            _serverRoot.Events.CollectionChanged += Events_CollectionChanged;
        }

        private void UnregisterEventHandlers()
        {
            _serverRoot.Events.CollectionChanged -= Events_CollectionChanged;
        }

        /// <summary>
        /// Matches by EventCodeInfo using ==. It is also called on removal, where it may briefly
        /// create a model that the caller drops again.
        /// </summary>
        private EventCodeViewModel FindOrAddNewEventCodeModel(EventCodeInfo eventCode)
        {
            // Find existing model ...
            var eventCodeModel = _eventCodeModelCollection.SingleOrDefault(m => m.EventCodeInfo == eventCode);
            if (eventCodeModel == null)
            {
                // Otherwise create new model.
                eventCodeModel = new EventCodeViewModel(eventCode);
                _eventCodeModelCollection.Add(eventCodeModel);
            }
            return eventCodeModel;
        }

        /// <summary>
        /// Rebuilds everything from the current Events. For example, events A and B with code X and
        /// event C with code Y give two models: X holding A and B, and Y holding C.
        /// </summary>
        private void ResetEventCodeModels()
        {
            _eventCodeModelCollection.Clear();
            foreach (var eventModel in _serverRoot.Events)
            {
                FindOrAddNewEventCodeModel(eventModel.EventCodeInfo).Events.Add(eventModel);
            }
        }

        /// <summary>
        /// Called after any grouping change. A severity sort exists only while grouped by severity,
        /// so once that grouping is gone it is stripped, leaving the name sort. ToList copies the
        /// matches first because removing while enumerating SortDescriptions would break the loop.
        /// All three flags are raised because setting one grouping clears the others.
        /// </summary>
        private void OnGroupByPropertyChanged()
        {
            if (!GroupBySeverity)
            {
                foreach (var sort in _eventCodeModelView.SortDescriptions.Where(s => s.PropertyName == "EventCodeInfo.Severity").ToList())
                    _eventCodeModelView.SortDescriptions.Remove(sort);
            }

            RaisePropertyChanged(() => GroupByVendor);
            RaisePropertyChanged(() => GroupByCategory);
            RaisePropertyChanged(() => GroupBySeverity);
        }

        #region ViewModel Lifecycle

        /// <summary>
        /// Subscribes, registers this instance with the events reference counter, then rebuilds the
        /// models from Events as they stand. ViewUnloaded undoes the first two steps.
        /// </summary>
        public virtual void ViewLoaded()
        {
            RegisterEventHandlers();
            _serverRoot.EventsReferenceCounter.Increment(this);
            ResetEventCodeModels();
        }

        /// <summary>
        /// The models are not cleared here; they remain until the next ViewLoaded rebuilds them.
        /// </summary>
        public virtual void ViewUnloaded()
        {
            UnregisterEventHandlers();
            _serverRoot.EventsReferenceCounter.Decrement(this);
        }

        #endregion

        #region Handle Events Collection Changes

        /// <summary>
        /// A Replace carries both OldItems and NewItems and is handled as a removal followed by an
        /// addition. For a removed event whose code has no model, a model is created, the remove
        /// finds nothing, and the now-empty model is dropped again, so the collection ends
        /// unchanged. A Reset rebuilds everything from Events instead.
        /// </summary>
        private void Events_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Handle removed Events
            if (e.OldItems != null)
            {
                foreach (Event eventModel in e.OldItems.Cast<Event>())
                {
                    var eventCodeModel = FindOrAddNewEventCodeModel(eventModel.EventCodeInfo);

                    // Remove Event from model
                    eventCodeModel.Events.Remove(eventModel);

                    // If EventCode model is empty then remove EventCode model.
                    if (!eventCodeModel.Events.Any())
                        _eventCodeModelCollection.Remove(eventCodeModel);
                }
            }

            // Handle added Events
            if (e.NewItems != null)
            {
                foreach (Event eventModel in e.NewItems.Cast<Event>())
                {
                    FindOrAddNewEventCodeModel(eventModel.EventCodeInfo).Events.Add(eventModel);
                }
            }

            // If collection was reset then reset the whole model
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                ResetEventCodeModels();
            }
        }

        #endregion

        #region Properties

        public ICollectionView EventCodes
        {
            get { return _eventCodeModelView; }
        }

        #endregion

        #region Commands

        public DelegateCommand GroupByNoneCommand { get; private set; }
        public DelegateCommand HideEventsWithSelectedEventCodesCommand { get; set; }
        public DelegateCommand ShowEventsWithSelectedEventCodesCommand { get; set; }
        public DelegateCommand ShowOnlyEventsWithSelectedEventCodesCommand { get; set; }
        public DelegateCommand ShowAllEventsCommand { get; private set; }

        #endregion

        #region Command Implementations

        /// <summary>
        /// Sets <see cref="ICollectionView.GroupDescriptions"/> to empty list of <see cref="PropertyGroupDescription"/>,
        /// meaning that data will not be grouped.
        /// </summary>
        private void ExecuteGroupByNone()
        {
            // Clearing all group descriptions ends any vendor, category or severity grouping;
            // OnGroupByPropertyChanged then removes the severity sort.
            _eventCodeModelView.GroupDescriptions.Clear();
            OnGroupByPropertyChanged();
        }

        /// <summary>
        /// Only selected event codes change; unselected ones keep their current ShowEvents value.
        /// </summary>
        private void ExecuteHideEventsWithSelectedEventCodes()
        {
            foreach (var eventInstance in _serverRoot.MasterData.EventCodeInfos)
            {
                if (eventInstance.IsSelected)
                    eventInstance.ShowEvents = false;
            }
        }

        private void ExecuteShowEventsWithSelectedEventCodes()
        {
            foreach (var eventInstance in _serverRoot.MasterData.EventCodeInfos)
            {
                if (eventInstance.IsSelected)
                    eventInstance.ShowEvents = true;
            }
        }

        /// <summary>
        /// Unlike the hide and show commands, this touches every event code. With X selected and Y
        /// not, X is shown and Y hidden, whatever their earlier state.
        /// </summary>
        private void ExecuteShowOnlyEventsWithSelectedEventCodes()
        {
            foreach (var eventInstance in _serverRoot.MasterData.EventCodeInfos)
            {
                eventInstance.ShowEvents = eventInstance.IsSelected;
            }
        }

        private void ExecuteShowAllEvents()
        {
            foreach (var eventInstance in _serverRoot.MasterData.EventCodeInfos)
            {
                eventInstance.ShowEvents = true;
            }
        }

        #endregion

        #region Grouping Options

        /// <summary>
        /// True if the <see cref="EventFilterNavigatorViewModel"/> list is grouped by <see cref="EventCodeInfo.VendorId"/>.
        /// </summary>
        public bool GroupByVendor
        {
            // The state lives in the view's GroupDescriptions rather than a field, so it reflects
            // changes made by the other setters.
            get { return _eventCodeModelView.GroupDescriptions.Any(g => (g as PropertyGroupDescription).PropertyName == "EventCodeInfo.VendorId"); }
            set
            {
                if (value != GroupByVendor)
                {
                    // Assigning true replaces whatever grouping is active because the descriptions
                    // are cleared first. Groups are keyed by what VendorIdToVendorNameConverter
                    // returns for the vendor id.
                    if (value == true)
                    {
                        _eventCodeModelView.GroupDescriptions.Clear();
                        _eventCodeModelView.GroupDescriptions.Add(new PropertyGroupDescription("EventCodeInfo.VendorId", new VendorIdToVendorNameConverter()));
                    }

                    OnGroupByPropertyChanged();
                }
            }
        }

        /// <summary>
        /// True if the <see cref="EventFilterNavigatorViewModel"/> list is grouped by <see cref="EventCodeInfo.Category"/>.
        /// </summary>
        public bool GroupByCategory
        {
            get { return _eventCodeModelView.GroupDescriptions.Any(g => (g as PropertyGroupDescription).PropertyName == "EventCodeInfo.Category"); }
            set
            {
                if (value != GroupByCategory)
                {
                    if (value == true)
                    {
                        _eventCodeModelView.GroupDescriptions.Clear();
                        // Groups are keyed by what EventCodeToEventCategoryConverter returns for
                        // the category value.
                        _eventCodeModelView.GroupDescriptions.Add(new PropertyGroupDescription("EventCodeInfo.Category", new EventCodeToEventCategoryConverter()));
                    }

                    OnGroupByPropertyChanged();
                }
            }
        }

        /// <summary>
        /// True if the <see cref="EventFilterNavigatorViewModel"/> list is grouped by <see cref="EventCodeInfo.Severity"/>.
        /// </summary>
        public bool GroupBySeverity
        {
            get { return _eventCodeModelView.GroupDescriptions.Any(g => (g as PropertyGroupDescription).PropertyName == "EventCodeInfo.Severity"); }
            set
            {
                if (value != GroupBySeverity)
                {
                    if (value == true)
                    {
                        _eventCodeModelView.GroupDescriptions.Clear();
                        _eventCodeModelView.GroupDescriptions.Add(new PropertyGroupDescription("EventCodeInfo.Severity", new SeverityToTextConverter()));
                        // Inserting at index 0 makes severity, descending, the primary sort and
                        // name the secondary one. Groups therefore run from the highest severity
                        // value down, with names sorted inside each group. The value !=
                        // GroupBySeverity guard keeps this sort from being inserted twice.
                        _eventCodeModelView.SortDescriptions.Insert(0, new SortDescription("EventCodeInfo.Severity", ListSortDirection.Descending));
                    }

                    OnGroupByPropertyChanged();
                }
            }
        }

        #endregion
    }
}
