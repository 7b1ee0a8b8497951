/*
 * Builds and refreshes the load manager's list of loader circuits, each holding the trucks that
 * loader has filled. ViewLoaded creates a circuit for each device of a loader type, subscribes to
 * device, time-mode, replay-time and load-cycle events, seeds trucks from existing load cycles and
 * increments server reference counters keyed by this object; ViewUnloaded reverses these, so the
 * two calls must be paired. Event handlers add circuits and trucks at once but defer the figures
 * to a single DispatcherTimer, so a burst of events collapses into one DoUpdate. DoUpdate totals
 * each truck's cycles up to the display time, picks each circuit's last loaded truck and reorders
 * its trucks.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.ComponentModel;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.PAMS.Server;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using Microsoft.Practices.Prism.ViewModel;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager.Views
{
    class CircuitsNavigatorViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly ServerRoot _serverRoot;

        private readonly ObservableCollection<CircuitViewModel> _circuits = new ObservableCollection<CircuitViewModel>();
        private readonly ObservableCollection<Device> _unassignedTrucks = new ObservableCollection<Device>();
        /// <summary>
        /// Works as a one-shot: the Tick handler stops it, so it fires once per Start.
        /// </summary>
        private readonly DispatcherTimer _updateTimer = new DispatcherTimer();

        public CircuitsNavigatorViewModel(ServerRoot serverRoot, IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            _serverRoot = serverRoot;
            _updateTimer = new DispatcherTimer();
            // ThrottledUpdate replaces this interval before every start, and each call shown
            // passes TimeSpan.Zero.
            _updateTimer.Interval = TimeSpan.FromSeconds(2);
            _updateTimer.Tick += UpdateTimer_Tick;
        }

        public void ViewLoaded()
        {
            RegisterEventHandlers();

            foreach (var device in _serverRoot.MasterData.Devices)
            {
                var deviceType = device.DeviceType;
                // Devices without a type are skipped, but every device still gets a
                // PropertyChanged handler below, so it can become a circuit later when its
                // properties change.
                if (deviceType != null && PamsServerConstants.LoaderDeviceTypes.Contains((PAMSDeviceType)deviceType.Type))
                    FindCircuitOrCreateNew(device);

                device.PropertyChanged += device_PropertyChanged;
            }

            // Adds trucks from load cycles the server already holds.
            UpdateCircuits(_serverRoot.TruckLoadCycles);

            // Forces the first recalculation to run on the next dispatcher tick.
            ThrottledUpdate(TimeSpan.Zero, true);

            _serverRoot.LoadCycleReferenceCounter.Increment(this);

            // The live-parameter counter is held only in Present mode; Instance_TimeModeChanged
            // increments or decrements it on each mode switch, and ViewUnloaded checks the same
            // condition.
            if (Root.Instance.TimeMode == TimeMode.Present)
                _serverRoot.LiveParametersReferenceCounter.Increment(this);
        }

        public void ViewUnloaded()
        {
            _serverRoot.LoadCycleReferenceCounter.Decrement(this);

            if (Root.Instance.TimeMode == TimeMode.Present)
                _serverRoot.LiveParametersReferenceCounter.Decrement(this);

            UnregisterEventHandlers();
        }

        private void RegisterEventHandlers()
        {
            _serverRoot.MasterData.Devices.CollectionChanged += Devices_CollectionChanged;
            Root.Instance.ReplayTimeChanged += Instance_DisplayTimeChanged;
            Root.Instance.TimeModeChanged += Instance_TimeModeChanged;

            _serverRoot.LoadCycleEntitiesChanged += ServerRoot_LoadCycleEntitiesChanged;
        }

        private void UnregisterEventHandlers()
        {
            _serverRoot.MasterData.Devices.CollectionChanged -= Devices_CollectionChanged;
            // Only devices still in the collection are unsubscribed here.
            foreach (var device in _serverRoot.MasterData.Devices)
                device.PropertyChanged -= device_PropertyChanged;
            Root.Instance.ReplayTimeChanged -= Instance_DisplayTimeChanged;
            Root.Instance.TimeModeChanged -= Instance_TimeModeChanged;

            _serverRoot.LoadCycleEntitiesChanged -= ServerRoot_LoadCycleEntitiesChanged;
        }

        private void Devices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // On a Reset, NewItems is null, so nothing is re-added before the clear below.
            if (e.NewItems != null)
            {
                foreach (var device in e.NewItems.OfType<Device>())
                {
                    device.PropertyChanged += device_PropertyChanged;

                    if (device.DeviceType != null && PamsServerConstants.LoaderDeviceTypes.Contains((PAMSDeviceType)device.DeviceType.Type))
                    {
                        FindCircuitOrCreateNew(device);
                    }
                }
            }

            // Do additional clean-up on reset action (list of loaders changed...)
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Drops every circuit with its trucks; circuits come back when a loader device
                // raises PropertyChanged or a load cycle names it.
                _circuits.Clear();
            }
        }

        void device_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var device = sender as Device;

            // FindCircuitOrCreateNew finds an existing circuit, so repeated property changes
            // create no duplicates.
            if (device.DeviceType != null && PamsServerConstants.LoaderDeviceTypes.Contains((PAMSDeviceType)device.DeviceType.Type))
                FindCircuitOrCreateNew(device);
        }

        private void Instance_DisplayTimeChanged(object sender, EventArgs e)
        {
            // Replay time matters only in Past mode. Without restart, an already pending tick
            // keeps its schedule.
            if (Root.Instance.TimeMode == TimeMode.Past)
                ThrottledUpdate(TimeSpan.Zero);
        }

        private void Instance_TimeModeChanged(object sender, EventArgs e)
        {
            if (Root.Instance.TimeMode == TimeMode.Present)
                _serverRoot.LiveParametersReferenceCounter.Increment(this);
            else
                _serverRoot.LiveParametersReferenceCounter.Decrement(this);

            ThrottledUpdate(TimeSpan.Zero, true);
        }

        private void ServerRoot_LoadCycleEntitiesChanged(object s, EntitiesChangedEventArgs<TruckLoadCycle> e)
        {
            // Update adds any new circuits and trucks; Clear empties trucks but keeps circuits.
            // Any action schedules a recalculation.
            if (e.Action == EntitiesChangedAction.Update)
                UpdateCircuits(e.ChangedItems);
            else if (e.Action == EntitiesChangedAction.Clear)
                ClearCircuits();

            ThrottledUpdate(TimeSpan.Zero, true);
        }

        private void UpdateCircuits(IEnumerable<TruckLoadCycle> loadCycles)
        {
            foreach (var loadCycle in loadCycles)
            {
                // Cycles without a truck, a loader or a load time are ignored. Trucks are only
                // ever added here, never removed.
                if (loadCycle.Device != null && loadCycle.Loader != null && loadCycle.UtcLoad.HasValue)
                {
                    FindCircuitOrCreateNew(loadCycle.Loader).FindTruckOrCreateNew(loadCycle.Device);
                }
            }
        }

        private void ClearCircuits()
        {
            foreach (var circuit in Circuits)
            {
                circuit.Trucks.Clear();
                circuit.LastLoadedTruck = null;
            }
        }

        private CircuitViewModel FindCircuitOrCreateNew(Device loader)
        {
            // Matches on Loader with ==, one circuit per loader device.
            var circuit = _circuits.FirstOrDefault(c => c.Loader == loader);
            if (circuit == null)
            {
                circuit = new CircuitViewModel(loader);
                _circuits.Add(circuit);
            }
            return circuit;
        }

        private void ThrottledUpdate(TimeSpan delay, bool restart = false)
        {
            // With restart set, the interval is reset and Start is called even while a tick is
            // pending.
            if (!_updateTimer.IsEnabled || restart)
            {
                _updateTimer.Interval = delay;
                _updateTimer.Start();
            }
        }

        private void UpdateTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first lets calls made during DoUpdate schedule a fresh tick.
            _updateTimer.Stop();
            DoUpdate();
        }

        /// <summary>
        /// Example for one truck: a 90 t cycle of density 1.8 and then a 60 t cycle with no
        /// material give total 150, count 2, TotalBcm 50, and a last bcm of 0, so LastLoadCycleBcm
        /// is null.
        /// </summary>
        private void DoUpdate()
        {
            foreach (var circuit in _circuits)
            {
                HaulAssignmentViewModel lastTruckToLoad = null;
                foreach (var truck in circuit.Trucks)
                {
                    var loadCycles = _serverRoot.GetDeviceData(truck.Device).TruckLoadCycles;
                    double total = 0;
                    int loadCount = 0;
                    double bcm = 0;
                    double totalBcm = 0;
                    TruckLoadCycle lastLoadCycle = null;
                    foreach (var loadCycle in loadCycles.Values)
                    {
                        // A null UtcLoad fails the comparison, so those cycles are excluded. Only
                        // cycles from this circuit's loader count, and each circuit has its own
                        // view model per truck.
                        if (loadCycle.UtcLoad <= Root.Instance.MaximumUtcDisplayTime && loadCycle.Loader == circuit.Loader)
                        {
                            total += loadCycle.Tonnage ?? 0;
                            loadCount++;
                            if (loadCycle.Material != null && loadCycle.Material.Density > 0)
                            {
                                bcm = (loadCycle.Tonnage ?? 0) / loadCycle.Material.Density;
                                totalBcm += bcm;
                            }
                            else
                                bcm = 0;
                            // Last means last in the enumeration order of Values, not necessarily
                            // latest in time.
                            lastLoadCycle = loadCycle;
                        }
                    }
                    truck.TotalTonnage = total;
                    truck.LoadCount = loadCount;
                    // Zero totals are published as null.
                    truck.TotalBcm = totalBcm > 0 ? totalBcm : (double?)null;
                    truck.LastLoadCycle = lastLoadCycle;
                    truck.LastLoadCycleBcm = bcm > 0 ? bcm : (double?)null;

                    // Keeps the truck whose last cycle has the latest UtcLoad; a truck with a
                    // cycle replaces a pick that has none, and ties keep the earlier truck.
                    if (lastTruckToLoad == null || lastTruckToLoad.LastLoadCycle == null || (truck.LastLoadCycle != null && (truck.LastLoadCycle.UtcLoad ?? DateTime.MinValue) > lastTruckToLoad.LastLoadCycle.UtcLoad))
                        lastTruckToLoad = truck;
                }
                circuit.LastLoadedTruck = lastTruckToLoad;
                // Sorting after the loop uses the LastLoadCycle values just assigned.
                circuit.SortTrucks();
            }
        }

        public ObservableCollection<CircuitViewModel> Circuits { get { return _circuits; } }
        public ObservableCollection<Device> UnassignedTrucks { get { return _unassignedTrucks; } }
    }
}
