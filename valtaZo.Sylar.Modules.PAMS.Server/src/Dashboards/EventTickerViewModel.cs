/*
 * Drives event tickers from the maintenance dashboard's filtered event list. ViewLoaded takes the
 * dashboard view model out of the region context, seeds the tickers and subscribes to list
 * changes. After that, each add or remove in the filtered list is copied into every ticker's
 * active entities. ViewUnloaded drops that subscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards
{
    public class EventTickerViewModel : TickerViewModelBase<Event>
    {
        private Views.Dashboards.MaintenanceDashboardViewModel _dashboardVM;

        public EventTickerViewModel(ServerRoot serverRoot)
            : base(serverRoot)
        {
        }


        /// <summary>
        /// The region context value must be a MaintenanceDashboardViewModel. Otherwise the cast
        /// yields null and the next line throws.
        /// </summary>
        public void ViewLoaded(Microsoft.Practices.Prism.ObservableObject<Object> context)
        {
            _dashboardVM = context.Value as Views.Dashboards.MaintenanceDashboardViewModel;
            SetTicker(_dashboardVM.FilteredEvents);

            _dashboardVM.FilteredEvents.CollectionChanged += FilteredEvents_CollectionChanged;
        }

        public void ViewUnloaded()
        {
            // The guard covers an unload that happens without a prior load.
            if(_dashboardVM != null)
                _dashboardVM.FilteredEvents.CollectionChanged -= FilteredEvents_CollectionChanged;
        }

        private void FilteredEvents_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are mirrored. Reset, Replace and Move leave the tickers
            // unchanged.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (EntityBase newItem in e.NewItems.Cast<EntityBase>())
                {
                    // Each added item goes to every ticker. For example, adding two events with
                    // three tickers makes six insertions, and each one is skipped if that ticker
                    // already holds the item.
                    foreach (var vm in Tickers)
                    { // just in case it is already on the ticker!
                        if (!vm.ActiveEntities.Contains(newItem))
                            vm.ActiveEntities.Add(newItem);
                    }
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (EntityBase removedItem in e.OldItems.Cast<EntityBase>())
                {
                    foreach (var vm in Tickers)
                    {
                        // The Contains check means removing an item a ticker never had is a no-op.
                        if (vm.ActiveEntities.Contains(removedItem))
                            vm.ActiveEntities.Remove(removedItem);
                    }
                }
            }
        }
    }
}
