/*
 * Exposes the views registered in the map overlay region as a bindable list and refreshes bindings
 * whenever that region's views change. The view calls ViewLoaded with the Map from its region
 * context. ViewLoaded looks up the region through the map's region manager and subscribes to its
 * Views collection, and ViewUnloaded unsubscribes. Until ViewLoaded has run, Overlays yields
 * nothing, because the region is not yet known.
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System.Collections.Generic;
using System.Collections.Specialized;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.ViewModel;

namespace valtaZo.Sylar.Views
{
    class MapOverlayNavigatorViewModel : NotificationObject
    {
        private readonly IEventAggregator _eventAggregator;

        private IRegion _mapOverlayRegion;

        private Map _map;

        private bool _viewLoaded;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="eventAggregator">The <see cref="IEventAggregator"/></param>
        public MapOverlayNavigatorViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        private void RegisterEventHandlers()
        {
            _mapOverlayRegion.Views.CollectionChanged += Views_CollectionChanged;
        }

        private void UnregisterEventHandlers()
        {
            _mapOverlayRegion.Views.CollectionChanged -= Views_CollectionChanged;
        }

        /// <summary>
        /// Invokes when the view is loaded.
        /// </summary>
        /// <param name="map"></param>
        public void ViewLoaded(Map map)
        {
            Map = map;
            // Needs map.RegionManager to be assigned already, as MapView_Loaded does before its
            // own ViewLoaded call, and needs the region to be registered under that name.
            _mapOverlayRegion = map.RegionManager.Regions[RegionNames.MapOverlayRegion];
            RegisterEventHandlers();

            // The flag is set before the notification so that the re-read of Overlays yields the
            // region's views rather than an empty sequence.
            _viewLoaded = true;
            RaisePropertyChanged("Overlays");
        }

        /// <summary>
        /// Invokes when the view is unloaded.
        /// </summary>
        public void ViewUnloaded()
        {
            // Without an earlier ViewLoaded the region field is still null, and unsubscribing from
            // it would throw.
            if (_viewLoaded)
            {
                UnregisterEventHandlers();
            }
        }

        /// <summary>
        /// Event handler for the <see cref="INotifyCollectionChanged.CollectionChanged"/> event.
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/></param>
        private void Views_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any add, remove or reset raises a change for the whole Overlays property, since the
            // iterator has no change notification of its own and the binding must re-enumerate it.
            RaisePropertyChanged("Overlays");
        }

        public Map Map
        {
            get
            {
                return _map;
            }

            set
            {
                // Notifies only when a different reference is assigned.
                if (value != _map)
                {
                    _map = value;
                    RaisePropertyChanged("Map");
                }
            }
        }


        public IEnumerable<object> Overlays
        {
            get
            {
                // Each enumeration re-reads the region's current views lazily instead of keeping a
                // copy.
                if (!_viewLoaded)
                    yield break;

                foreach (var overlay in _mapOverlayRegion.Views)
                {
                    yield return overlay;
                }
            }
        }
    }
}
