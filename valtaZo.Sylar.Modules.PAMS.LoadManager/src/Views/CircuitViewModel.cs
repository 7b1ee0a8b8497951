/*
 * Holds one loader's circuit: the loader device, a view model for each truck it has loaded, the
 * most recently loaded truck, and two live parameters for the loader. Trucks are keyed by their
 * device id, so asking for a truck twice returns the same view model. The navigator fills the
 * truck list through FindTruckOrCreateNew, sets LastLoadedTruck and calls SortTrucks after each
 * recalculation.
 */
using System;
using System.Linq;
using valtaZo.Sylar.Modules.PAMS.Server;
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Common;
using System.Collections.ObjectModel;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager.Views
{
    class CircuitViewModel : NotificationObject
    {
        private readonly Device _loader;
        private HaulAssignmentViewModel _lastLoadedTruck;
        private ParameterValue _loaderQueueLengthParameter;
        private ParameterValue _currentMaterialParameter;
        /// <summary>
        /// Keyed on the device id cast to int, the same key FindTruckOrCreateNew passes.
        /// </summary>
        private readonly IndexedObservableCollection<HaulAssignmentViewModel, int> _trucks = new IndexedObservableCollection<HaulAssignmentViewModel, int>(o => (int)o.Device.Id);

        public CircuitViewModel(Device loader)
        {
            _loader = loader;
            // Both parameters are fetched once, when the circuit is created, from the ServerRoot
            // singleton rather than from an injected server.
            _loaderQueueLengthParameter = ServerRoot.Instance.GetLiveParameterOrAddNew(loader, 520094720u);
            _currentMaterialParameter =  ServerRoot.Instance.GetLiveParameterOrAddNew(loader, 486539280u);
        }

        public HaulAssignmentViewModel FindTruckOrCreateNew(Device device)
        {
            return _trucks.GetOrNew(
                (int)device.Id,
                id => new HaulAssignmentViewModel(device)
            );
        }

        public void SortTrucks()
        {
            // Newest load first; a truck with no last cycle or no load time sorts as
            // DateTime.MinValue, so it goes last. OrderByDescending is stable, so equal keys keep
            // their current order.
            var list = _trucks.OrderByDescending(o => o.LastLoadCycle == null ? DateTime.MinValue : o.LastLoadCycle.UtcLoad ?? DateTime.MinValue).ToList();
            for (int i = 0; i < _trucks.Count; i++)
            {
                // Moves items in place rather than rebuilding the list, so bound views get Move
                // notifications. Example: A(10:00), B(none), C(11:00) gives the list C, A, B; at
                // i=0, C moves from index 2 to 0, and A and B are already in place.
                _trucks.Move(_trucks.IndexOf(list[i]), i);
            }
        }

        public Device Loader { get { return _loader; } }
        public ObservableCollection<HaulAssignmentViewModel> Trucks { get { return _trucks; } }

        public HaulAssignmentViewModel LastLoadedTruck
        {
            get { return _lastLoadedTruck; }
            set
            {
                // Raises PropertyChanged only when a different truck is assigned.
                if (value != _lastLoadedTruck)
                {
                    _lastLoadedTruck = value;
                    RaisePropertyChanged("LastLoadedTruck");
                }
            }
        }

        public ParameterValue QueueLengthParameter { get { return _loaderQueueLengthParameter; } }

        public ParameterValue CurrentMaterialParameter { get { return _currentMaterialParameter; } }
    }
}
