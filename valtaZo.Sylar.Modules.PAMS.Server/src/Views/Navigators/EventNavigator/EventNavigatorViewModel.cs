/*
 * Supplies the grouped, sorted event grid that EventNavigatorView binds to. It registers six group
 * descriptions under display names, and each time the view loads it installs a default sort, item
 * property and three nested groupings, which unload clears again. In past time mode, entity
 * updates are filtered against the replay time; otherwise the base class handles them. Every
 * update and clear raises EntitiesUpdated so the view can reapply its group expansion state.
 * Turning on a grouping flips a Show setting and raises "Groupings", which the view answers by
 * collapsing bottom-level groups.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Xceed.Wpf.DataGrid;
using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;
using valtaZo.Sylar.Modules.PAMS.Server.Properties;
using valtaZo.Sylar.Modules.PAMS.Server.ViewModels;
using valtaZo.Sylar.Modules.PAMS.Server.Views.Grouping;
using System.Collections.Specialized;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views.Navigators.EventNavigator
{
    public class EventNavigatorViewModel : DataGridControlViewModel<Event>
    {
        DataGridGroupDescription _deviceGD = new DataGridGroupDescription("Device.Name");
        /// <summary>
        /// The selector lambdas cast each grid item to Event, so any item grouped by these
        /// descriptions must be an Event or the cast throws.
        /// </summary>
        ConvertingDataGridGroupDescription _eventCodeGD = new ConvertingDataGridGroupDescription("EventCodeInfo", new EventCodeToDescriptionConverter(), (ev) => ((Event)ev).EventCodeInfo);
        ConvertingDataGridGroupDescription _severityGD = new ConvertingDataGridGroupDescription("Severity", new SeverityToTextConverter(), (ev) => ((Event)ev).Severity);
        ConvertingDataGridGroupDescription _vendorGD = new ConvertingDataGridGroupDescription("VendorId", new VendorIdToVendorNameConverter(), (ev) => ((Event)ev).VendorId);
        DataGridGroupDescription _categoryGD = new DataGridGroupDescription("EventCodeInfo.Category");
        DataGridGroupDescription _typeGD = new DataGridGroupDescription("EventCodeInfo.EventType");
        public EventNavigatorViewModel(ServerRoot serverRoot, Root root)
            : base(serverRoot, root, serverRoot.EventsReferenceCounter)
        {
            // Setup grouping descriptions and their corresponding grouper text.

            GroupingViewModel.SetGroupDescription(_deviceGD, "Device");
            // These display names must match the strings compared in
            // GroupingViewModel_GroupByPropertyChanged exactly; renaming one side alone stops that
            // setting from being updated.
            GroupingViewModel.SetGroupDescription(_eventCodeGD, "Description");
            GroupingViewModel.SetGroupDescription(_severityGD, "Severity");
            GroupingViewModel.SetGroupDescription(_vendorGD, "Vendor");
            GroupingViewModel.SetGroupDescription(_categoryGD, "Category");
            GroupingViewModel.SetGroupDescription(_typeGD, "Event Type");

            GroupingViewModel.SetClearingGroup();

            GroupingViewModel.GroupByPropertyChanged += GroupingViewModel_GroupByPropertyChanged;
        }

        private void GroupingViewModel_GroupByPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The cast uses "as", so a sender that is not a GroupByProperty gives null and the
            // DisplayName read below throws.
            var groupByProperty = sender as GroupByProperty;

            if (groupByProperty.DisplayName == "Device")
            {
                // Each Show setting is stored as the inverse of IsGrouped: grouping by Device
                // stores false, and ungrouping stores true.
                Settings.Default.ShowDeviceOnEventNavigator = !groupByProperty.IsGrouped;
            }
            if (groupByProperty.DisplayName == "Description")
            {
                Settings.Default.ShowDescriptionOnEventNavigator = !groupByProperty.IsGrouped;
            }
            if (groupByProperty.DisplayName == "Severity")
            {
                Settings.Default.ShowSeverityOnEventNavigator = !groupByProperty.IsGrouped;
            }
            if (groupByProperty.DisplayName == "Vendor")
            {
                Settings.Default.ShowVendorOnEventNavigator = !groupByProperty.IsGrouped;
            }
            if (groupByProperty.DisplayName == "Category")
            {
                Settings.Default.ShowCategoryOnEventNavigator = !groupByProperty.IsGrouped;
            }
            if (groupByProperty.DisplayName == "Event Type")
            {
                Settings.Default.ShowEventTypeOnEventNavigator = !groupByProperty.IsGrouped;
            }
                
            // "Groupings" is raised only when a property becomes grouped, not when it is
            // ungrouped, so the view collapses bottom-level groups only after grouping is added.
            if (groupByProperty.IsGrouped)
            {
                RaisePropertyChanged("Groupings");
            }
        }

        protected override void RaisePropertyChanged(string propertyName)
        {
            base.RaisePropertyChanged(propertyName);
        }

        #region View Interface Methods

        public override void ViewLoaded()
        {
            // Add default sorting.

            if (Entities.SortDescriptions.Count == 0)
            {
                // The defaults sort by device name, then by event code, and are added only when no
                // sort exists, so any sort already present is kept.
                Entities.SortDescriptions.Add(new SortDescription("Device.Name", ListSortDirection.Ascending));
                Entities.SortDescriptions.Add(new SortDescription("EventCodeInfo", ListSortDirection.Ascending));
            }

            if (Entities.ItemProperties.Count == 0)
            {
                Entities.ItemProperties.Add(new DataGridItemProperty("Device.Name", typeof(string)));
            }

            if (Entities.GroupDescriptions.Count == 0)
            {
                // The order of these groupings sets the nesting: device at the top, then
                // description, then category.
                Entities.GroupDescriptions.Add(_deviceGD);
                Entities.GroupDescriptions.Add(_eventCodeGD);
                Entities.GroupDescriptions.Add(_categoryGD);
            }

            // The descriptions are installed before base.ViewLoaded, and ResetEntities runs only
            // after the handlers are registered, so the first fill already sees the grouping.
            base.ViewLoaded();
            
            RegisterEventHandlers();

            ResetEntities();
        }

        public override void ViewUnloaded()
        {
            // Clearing all three here means the next ViewLoaded finds them empty and installs the
            // defaults again, so a changed sort or grouping does not survive an unload.
            Entities.SortDescriptions.Clear();
            Entities.GroupDescriptions.Clear();
            Entities.ItemProperties.Clear();

            base.ViewUnloaded();

            UnregisterEventHandlers();
        }

        protected override void RegisterEventHandlers()
        {
            base.RegisterEventHandlers();

            _root.TimeModeChanged += Instance_TimeModeChanged;
            _root.ReplayTimeChanged += Instance_ReplayTimeChanged;
            _serverRoot.EventEntitiesChanged += EntitiesChangedHandler;

            ((INotifyCollectionChanged)Entities.SortDescriptions).CollectionChanged += EventNavigatorViewModel_SortDescriptionCollectionChanged;
        }

        private void EventNavigatorViewModel_SortDescriptionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only a Reset notification resets group sorting; adding or removing a single sort
            // description leaves it as it is.
            if(e.Action == NotifyCollectionChangedAction.Reset)
            {
                GroupingViewModel.ResetGroupSorting();
            }    
        }

        protected override void UnregisterEventHandlers()
        {
            base.UnregisterEventHandlers();

            _root.TimeModeChanged -= Instance_TimeModeChanged;
            _root.ReplayTimeChanged -= Instance_ReplayTimeChanged;
            _serverRoot.EventEntitiesChanged -= EntitiesChangedHandler;
        }

        /// <summary>
        /// A change to either the time mode or the replay time rebuilds the grid from the full
        /// server event list.
        /// </summary>
        private void Instance_TimeModeChanged(object sender, EventArgs e) => UpdateEntities(_serverRoot.Events);
        private void Instance_ReplayTimeChanged(object sender, EventArgs e) => UpdateEntities(_serverRoot.Events);

        public event EntitiesChangedEventHandler<Event> EntitiesUpdated;

        protected override void UpdateEntities(IList<Event> entities)
        {
            // Suppose the replay time is T. An event starting at or before T is added, while one
            // starting after T, or with no start, is removed.
            if (_root.TimeMode == TimeMode.Past)
            {
                bool predicate(Event ev) => ev.UtcStart != null && ev.UtcStart <= _root.UtcReplayTime;

                // Show events less than or equal to replay time.
                SetEvents(predicate);

                // Remove events greater than replay time.
                Prune(predicate);
            }
            else
            {
                // In the past branch the argument is ignored, because SetEvents reads
                // _serverRoot.Events directly.
                base.UpdateEntities(entities);
            }

            // Update is raised after both branches, so the view reapplies its collapsed or
            // expanded state after every refresh.
            EntitiesUpdated?.Invoke(this, new EntitiesChangedEventArgs<Event>(this, EntitiesChangedAction.Update, entities));
        }

        protected override void ClearSourceEntities()
        {
            // Clear is raised before base clears the entities, so the view drops its list of
            // expanded groups before the groups disappear.
            EntitiesUpdated?.Invoke(this, new EntitiesChangedEventArgs<Event>(this, EntitiesChangedAction.Clear, null));

            base.ClearSourceEntities();
        }

        void SetEvents(Func<Event, bool> predicate)
        {
            foreach (var filteredEvent in _serverRoot.Events.Where(predicate))
            {
                AddEntity(filteredEvent);
            }
        }

        void Prune(Func<Event, bool> predicate)
        {
            // ToList takes a snapshot, so RemoveEntity does not change the sequence while it is
            // being enumerated.
            foreach (var staleEvent in _entityCollection.Where(ev => !predicate(ev)).ToList())
            {
                RemoveEntity(staleEvent);
            }
        }

        #endregion

        /// <summary>
        /// Performance optimization - override base.ResetEntities to force an update instead of operating on the large filtered event collection.
        /// </summary>
        protected override void ResetEntities()
        {
            base.ResetEntities();
            // base.ResetEntities runs first; this call then refills the grid through the same path
            // as time changes, including the replay-time filter.
            UpdateEntities(_serverRoot.Events);
        }

        #region Events
        /// <summary>
        /// The view passes the event under the mouse on enter and null on leave, so the highlight
        /// follows the pointer.
        /// </summary>
        internal void SetHighlightedEvent(Event ev) => _root.HighlightedObject = ev;
        /// <summary>
        /// The view calls this on a row double-click, passing the row as the command's input
        /// element.
        /// </summary>
        internal void ActivateEvent(Event ev, IInputElement inputElement) => ActivateCommand.Execute(ev, inputElement);
        #endregion
    }
}
