/*
 * Ties the overlay's view model to one map. ViewLoaded records the map, subscribes to area and
 * location events coming from that map or from no map, and increments the server's load-cycle
 * reference counter; ViewUnloaded reverses both. An area event selects the cycles with a visible
 * load or dump point inside the area, and a location event clears the selection over the whole
 * collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager.Views
{
    internal class LoadCycleHistoryMapOverlayViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        private Map _map;

        public LoadCycleHistoryMapOverlayViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        private void RegisterEventHandlers()
        {
            // The filter admits events with no map or with this map. Passing false holds the
            // subscriber weakly, so Prism does not keep this object alive, and handlers run on the
            // UI thread.
            _eventAggregator.GetEvent<AreaEvent>().Subscribe(
                HandleArea, ThreadOption.UIThread, false,
                e => (e.Map == null || e.Map == _map));
            _eventAggregator.GetEvent<LocationEvent>().Subscribe(
                HandleLocation, ThreadOption.UIThread, false,
                e => (e.Map == null || e.Map == _map));
        }

        private void UnregisterEventHandlers()
        {
            _eventAggregator.GetEvent<AreaEvent>().Unsubscribe(HandleArea);
            _eventAggregator.GetEvent<LocationEvent>().Unsubscribe(HandleLocation);
        }

        public void ViewLoaded(Map context)
        {
            _map = context;
            RegisterEventHandlers();
            // Increment and Decrement use this instance as the key and must stay paired across
            // ViewLoaded and ViewUnloaded.
            ServerRoot.Instance.LoadCycleReferenceCounter.Increment(this);
        }

        public void ViewUnloaded()
        {
            UnregisterEventHandlers();
            ServerRoot.Instance.LoadCycleReferenceCounter.Decrement(this);
        }

        private void HandleArea(AreaEventArgs e)
        {
            // A cycle qualifies when its load point has been reached in time and lies inside the
            // area, or its dump point does. Unlike the map view's drawing, a cycle whose device
            // has no unit is never chosen.
            SelectionHelper.Select(
                LoadCycles.Where(l =>
                    ((l.UtcLoad <= Root.Instance.MaximumUtcDisplayTime && l.LoadPosition != null && l.LoadPosition.HasLocation(_map.Srs)
                        && e.Area.Contains(l.LoadPosition.GetLocation(_map.Srs)))
                    || (l.UtcEnd <= Root.Instance.MaximumUtcDisplayTime && l.DumpPosition != null && l.DumpPosition.HasLocation(_map.Srs)
                        && e.Area.Contains(l.DumpPosition.GetLocation(_map.Srs))))
                    && l.Device.Unit != null && l.Device.Unit.ShowRelatedData),
                LoadCycles);
        }

        private void HandleLocation(LocationEventArgs e)
        {
            SelectionHelper.Deselect(LoadCycles);
        }

        public DelegateCommand<Device> ActivateDeviceCommand { get; private set; }

        /// <summary>
        /// Returns the server's shared collection itself on every call, so the views and the
        /// selection helper work on the same instances.
        /// </summary>
        public ObservableCollection<TruckLoadCycle> LoadCycles { get { return ServerRoot.Instance.TruckLoadCycles; } }
    }
}
