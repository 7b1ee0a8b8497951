/*
 * Places the trucks working with one loader along a circuit between the loader and its dump site.
 * Each truck gets a CircuitDeviceViewModel with a normalised X position from 0 to 1, and is sorted
 * into one of four observable collections: travelling towards the dump, travelling towards the
 * loader, queued or loading at the loader, and dumping. ViewLoaded subscribes to server and
 * time-mode events, builds the truck models, then computes cycle time, average travel distance and
 * key positions before placing the trucks. ViewUnloaded removes those subscriptions and discards
 * the models. In present mode, placement uses live GPS data and each truck's latest load cycle. In
 * past mode, a per-truck position history is recorded and then read back at the root's replay
 * time, and in both modes overlapping X values in the travel collections are spread apart
 * afterwards.
 */
using valtaZo.Sylar.Infrastructure;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    /// <summary>
    /// Device and Data are inherited from the base class and describe the loader being viewed;
    /// every method returns early or does nothing useful until they are set by ViewLoaded.
    /// </summary>
    public class LoaderCircuitPathViewModel : DeviceContextViewModel
    {
        private ServerRoot _serverRoot;
        private Infrastructure.Root _root;

        /// <summary>
        /// Latest known loader GPS position, refreshed only through UpdateLoaderPosition; when the
        /// lookup finds nothing the previous value is kept.
        /// </summary>
        private GpsPosition _position;
        /// <summary>
        /// Taken from the newest enabled loader cycle that has a dump position; used as the centre
        /// of the dumping radius check.
        /// </summary>
        private GpsPosition _dumpPosition;
        /// <summary>
        /// Fallback loader location for the queue and loading radius checks when _position is still
        /// null.
        /// </summary>
        private GpsPosition _loadPosition;

        /// <summary>
        /// Both radii are read once in UpdateLoaderRadii by fixed parameter ids and compared
        /// against straight-line distances in the active site's coordinate system.
        /// </summary>
        private ParameterValue _loadingRadius;
        private ParameterValue _queuingRadius;

        /// <summary>
        /// Average one-way travel distance of recent cycles; it is the divisor that turns travelled
        /// distance into an X value, so it is kept above zero (0.01 fallback, or 1 when it is found
        /// non-positive).
        /// </summary>
        private double totalDistance;
        /// <summary>
        /// Canvas width in pixels supplied by the view; it sets the marker spacing used when
        /// spreading overlapping trucks.
        /// </summary>
        private double visualWidth;

        private ObservableCollection<CircuitDeviceViewModel> _towardsDump = new ObservableCollection<CircuitDeviceViewModel>();
        private ObservableCollection<CircuitDeviceViewModel> _towardsLoad = new ObservableCollection<CircuitDeviceViewModel>();
        private ObservableCollection<CircuitDeviceViewModel> _queueCollection = new ObservableCollection<CircuitDeviceViewModel>();
        private ObservableCollection<CircuitDeviceViewModel> _dumpCollection = new ObservableCollection<CircuitDeviceViewModel>();

        /// <summary>
        /// Every truck model built for this loader, whether or not it is currently shown; trucks
        /// leave the four collections but stay here until ClearAllTrucks.
        /// </summary>
        private List<CircuitDeviceViewModel> _allTrucks = new List<CircuitDeviceViewModel>();

        /// <summary>
        /// While zero, UpdateTrucks and SavePositionHistory match no load cycle, because they
        /// require the time since a cycle's end to be below CycleTime; UpdateTotalDistance then
        /// uses a one-hour window.
        /// </summary>
        private TimeSpan _cycleTime = TimeSpan.Zero;
        /// <summary>
        /// Fixed radius around _dumpPosition, in the same coordinate units as the GPS points,
        /// within which a truck counts as dumping.
        /// </summary>
        private double _dumpingRadius = 100;

        /// <summary>
        /// The server root supplies device data, live parameters and events; the infrastructure
        /// root supplies the time mode, replay time and active site.
        /// </summary>
        public LoaderCircuitPathViewModel(ServerRoot serverRoot, Infrastructure.Root root)
            : base(serverRoot)
        {
            _serverRoot = serverRoot;
            _root = root;
        }

        /// <summary>
        /// The order of steps matters. Radii are read before any placement because
        /// SetCircuitModelInCollections uses them. Cycle time comes before total distance because
        /// it sets the distance sampling window, and the loader and key positions must be known
        /// before UpdateTrucks classifies trucks.
        /// </summary>
        public override void ViewLoaded(Device device)
        {
            base.ViewLoaded(device);

            // Make sure that history is enabled
            _serverRoot.PositionHistoryReferenceCounter.Increment(this);
            _serverRoot.PositionHistoryChanged += ServerRoot_PositionHistoryChanged;

            // Events
            _serverRoot.LoadCycleEntitiesChanged += ServerRoot_LoadCycleEntitiesChanged;

            _root.TimeModeChanged += Root_TimeModeChanged;
            _root.ReplayTimeChanged += Root_ReplayTimeChanged;

            AddAllTrucks();

            UpdateLoaderRadii();

            UpdateCycleTime();
            UpdateTotalDistance();
            UpdateLoaderPosition(DateTime.UtcNow);
            UpdateKeyPositions();

            UpdateTrucks();
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();

            _serverRoot.LoadCycleEntitiesChanged -= ServerRoot_LoadCycleEntitiesChanged;

            // Uses the same key object as the Increment in ViewLoaded, so the reference count
            // stays balanced across load and unload.
            _serverRoot.PositionHistoryReferenceCounter.Decrement(this);
            _serverRoot.PositionHistoryChanged -= ServerRoot_PositionHistoryChanged;

            _root.TimeModeChanged -= Root_TimeModeChanged;
            _root.ReplayTimeChanged -= Root_ReplayTimeChanged;

            // Throw away un-needed ViewModel-objects
            ClearAllTrucks();
        }

        /// <summary>
        /// Reacts only to Update and Remove actions on cycles whose loader has the same id as the
        /// viewed device, and to a full Clear.
        /// </summary>
        private void ServerRoot_LoadCycleEntitiesChanged(object sender, EntitiesChangedEventArgs<TruckLoadCycle> e)
        {
            if (e.Action == EntitiesChangedAction.Update ||
                e.Action == EntitiesChangedAction.Remove)
            {
                if (e.ChangedItems.Any(r => IsSameDevice(r.Loader)))
                {
                    AddAllTrucks();
                    UpdateCycleTime();
                    UpdateTrucks();

                    // Distance and key positions are based on the current clock and the newest
                    // cycles, so in past mode they are left as they were when replay began.
                    if (_root.TimeMode == Infrastructure.TimeMode.Present)
                    {
                        UpdateTotalDistance();
                        UpdateKeyPositions();
                    }
                }
            }
            // After a Clear, trucks return only when a later AddAllTrucks finds enabled cycles
            // again.
            if (e.Action == EntitiesChangedAction.Clear)
            {
                ClearAllTrucks();
            }
        }

        /// <summary>
        /// Loader position updates move _position only in present mode. Truck position updates
        /// trigger a full UpdateTrucks only when a tracked truck gets a timestamp it has no history
        /// entry for.
        /// </summary>
        private void ServerRoot_PositionHistoryChanged(object sender, EntitiesChangedEventArgs<GpsPosition> e)
        {
            if (e.Action == EntitiesChangedAction.Update)
            {
                if (e.ChangedItems.Any(r => IsSameDevice(r.Device)) &&
                    _root.TimeMode == Infrastructure.TimeMode.Present)
                {
                    UpdateLoaderPosition(DateTime.UtcNow);
                }

                if (e.ChangedItems.Any(r => _allTrucks.Any(t => t.Device.Id == r.Device.Id && !t.HistoryExists(r.UtcDate))))
                {
                    UpdateTrucks();
                }
            }
            // Each truck's recorded history is wiped, but the truck models stay in _allTrucks.
            if (e.Action == EntitiesChangedAction.Clear)
            {
                foreach (CircuitDeviceViewModel cm in _allTrucks)
                {
                    cm.ClearPositionHistory();
                }
            }
        }

        /// <summary>
        /// Returning to present recomputes everything from the wall clock. Entering past mode first
        /// records the history that UpdateHistory will replay.
        /// </summary>
        private void Root_TimeModeChanged(object sender, EventArgs e)
        {
            if (_root.TimeMode == Infrastructure.TimeMode.Present)
            {
                UpdateCycleTime();
                UpdateTotalDistance();
                UpdateKeyPositions();
                UpdateLoaderPosition(DateTime.UtcNow);
                UpdateTrucks();
            }
            if (_root.TimeMode == Infrastructure.TimeMode.Past)
            {
                SavePositionHistory();
            }
        }

        /// <summary>
        /// Replay time changes only affect placement in past mode; in present mode they are
        /// ignored.
        /// </summary>
        private void Root_ReplayTimeChanged(object sender, EventArgs e)
        {
            if (_root.TimeMode == Infrastructure.TimeMode.Past)
            {
                UpdateHistory();
            }
        }

        /// <summary>
        /// Fired by a truck unit subscribed in SetTruckAsActive. The sender is matched to its model
        /// by reference, and SingleOrDefault throws if two models share that unit. The truck is
        /// then re-placed using its newest load cycle.
        /// </summary>
        private void Unit_PositionChanged(object sender, EventArgs e)
        {
            if (_root.TimeMode == Infrastructure.TimeMode.Present)
            {
                CircuitDeviceViewModel cm = _allTrucks.SingleOrDefault(vm => vm.Device.Unit == (Infrastructure.Unit)sender);

                if (cm != null)
                {
                    TruckLoadCycle lc = _serverRoot.GetDeviceData(cm.Device).TruckLoadCycles.Values.LastOrDefault();
                    if (lc != null)
                    {
                        AddTruckToCircuit(cm, lc);
                        SetOverlapOffsets();
                    }
                }
            }
        }

        /// <summary>
        /// Builds at most one model per truck device found in the loader's enabled cycles. Existing
        /// models are kept and none are removed here.
        /// </summary>
        private void AddAllTrucks()
        {
            if (Data == null)
            {
                return;
            }
            else
            {
                foreach (TruckLoadCycle lc in Data.LoaderLoadCycles.Values.Where(lc => lc.IsEnabled))
                {
                    SetOrAddNewCircuitViewModel(lc.Device);
                }
            }
        }

        /// <summary>
        /// In past mode only cycles that ended before the replay time count, so replay never uses
        /// cycles from its own future. With no qualifying cycle, CycleTime becomes zero.
        /// </summary>
        private void UpdateCycleTime()
        {
            if (Data == null)
            {
                return;
            }

            IEnumerable<TruckLoadCycle> lcs = Data.LoaderLoadCycles.Values.Where(lc => lc.IsEnabled);
            if (_root.TimeMode == Infrastructure.TimeMode.Past)
            {
                lcs = lcs.Where(lc => lc.UtcEnd.HasValue && lc.UtcEnd.Value < _root.UtcReplayTime);
            }

            if (lcs.Count() == 0)
            {
                CycleTime = TimeSpan.Zero;
            }
            else
            {
                CycleTime = CircuitInfo.CalculateCycleTime(lcs);
                RaisePropertyChanged("CycleTime");
            }
        }

        /// <summary>
        /// Runs only from ViewLoaded, so parameters that change later are not picked up until the
        /// view loads again.
        /// </summary>
        private void UpdateLoaderRadii()
        {
            if (Device != null && Data != null)
            {
                _loadingRadius = _serverRoot.GetLiveParameterOrAddNew(Device, 520094737u);
                _queuingRadius = _serverRoot.GetLiveParameterOrAddNew(Device, 520094736u);
            }
        }

        /// <summary>
        /// Estimates the one-way circuit length from recent enabled cycles and stores it in
        /// totalDistance. When the loader has no cycles at all, the previous value is kept.
        /// </summary>
        private void UpdateTotalDistance()
        {
            if (Data == null)
                return;

            IList<TruckLoadCycle> lcs = Data.LoaderLoadCycles.Values;
            if (lcs.Count == 0)
                return;

            //Get distance from the enabled cycles that started less than an hour (or two average cycles) ago, to account for out of use days (= longer travel).
            DateTime endtime = DateTime.UtcNow;
            // Default sampling window of one hour, replaced below by two cycle times once
            // CycleTime is known; with a 20-minute cycle time, cycles loaded in the last 40
            // minutes are sampled.
            DateTime startTime = endtime.AddTicks(-1 * TimeSpan.FromHours(1).Ticks);
            if (CycleTime.Ticks > 0)
            {
                startTime = endtime.AddTicks(-2 * _cycleTime.Ticks); //Two average cycles back
            }

            IEnumerable<TruckLoadCycle> enabledTruckCycles = lcs
                .Where(l => l.UtcLoad < endtime && l.UtcLoad > startTime && l.IsEnabled);

            // Empty-leg and loaded-leg distances are pooled into one list, and a missing distance
            // becomes 0.
            List<double> distances = enabledTruckCycles
                .Select(lc => lc.TravelEmptyDistance.GetValueOrDefault())
                .Union(enabledTruckCycles.Select(lc => lc.TravelLoadedDistance.GetValueOrDefault()))
                .ToList();

            //Sort distances and remove distances dominated by loading and unloading time
            distances.Sort();
            // Zeros are skipped but still count in the running average. Example: sorted [0, 800,
            // 900, 12000]: 800 is kept, and 900/avg(0,800)=2.25 continues; 900 is kept, and
            // 12000/avg(0,800,900)≈21.2 exceeds 10 and stops; total = avg(800, 900) = 850.
            List<double> distFirst = new List<double>();
            for (int i = 1; i <= distances.Count; i++) //Zero-based
            {
                if (distances[i - 1] != 0)
                {
                    distFirst.Add(distances[i - 1]);
                    double average = distances.Take(i).Average(); //Average of i first elements
                    if (i < distances.Count && distances[i] / average > 10)
                        break; //Stop at when an element is 10 times greater than the average of all previous elements. Assume loading+unloading time.
                }
            }
            //Add distFirst that are not 0 to TotalDistance
            if (distFirst.Count > 0)
            {
                totalDistance = distFirst.Average();
            }
            else // If totalDistance not set, set it to 0.01 > 0 to compare truck distances
            {
                // The TotalDistance property reports values below 1 as null, so this fallback only
                // serves as a divisor and is never shown.
                totalDistance = 0.01;
            }
            return;
        }

        /// <summary>
        /// Keeps the previous _position when no loader position at or before utcTime is found.
        /// </summary>
        private void UpdateLoaderPosition(DateTime utcTime)
        {
            if (Data == null)
            {
                return;
            }

            int index;
            GpsPosition pos;
            if (Data.Positions.TryGetLastLessThanOrEqual(utcTime, out index, out pos))
            {
                _position = pos;
            }
        }

        /// <summary>
        /// Present mode only. The dump and load positions are searched separately, so they may come
        /// from different cycles, and each keeps its old value if no enabled cycle has one.
        /// </summary>
        private void UpdateKeyPositions()
        {
            if (_root.TimeMode == Infrastructure.TimeMode.Present && Data != null)
            {
                TimeSeries<TruckLoadCycle> loadCycless = Data.LoaderLoadCycles;
                if (loadCycless.Values.LastOrDefault(lc => lc.DumpPosition != null && lc.IsEnabled) != null)
                {
                    _dumpPosition = loadCycless.Values.Last(lc => lc.DumpPosition != null && lc.IsEnabled).DumpPosition;
                }
                if (loadCycless.Values.LastOrDefault(lc => lc.LoadPosition != null && lc.IsEnabled) != null)
                {
                    _loadPosition = loadCycless.Values.Last(lc => lc.LoadPosition != null && lc.IsEnabled).LoadPosition;
                }
            }
        }

        //Updating Truck values and updates its placement in relation to the Dump and Load position
        private void UpdateTrucks()
        {
            // A truck is shown only if its newest cycle ended within one CycleTime of now and
            // names this loader. Example: with a 20-minute cycle time, a cycle that ended 25
            // minutes ago is not matched and the truck is removed. Cycles with no UtcEnd never
            // match, because lifted comparisons with null are false.
            if (_root.TimeMode == Infrastructure.TimeMode.Present)
            {
                foreach (CircuitDeviceViewModel t in _allTrucks)
                {
                    DeviceData deviceData = _serverRoot.GetDeviceData(t.Device);
                    DateTime time = DateTime.UtcNow;

                    TruckLoadCycle lastLC = deviceData.TruckLoadCycles.Values.LastOrDefault(lc => lc.UtcEnd < time && time - lc.UtcEnd < CycleTime);

                    if (lastLC != null && lastLC.Loader != null && lastLC.Loader == Device)
                    {
                        AddTruckToCircuit(t, lastLC);
                        SetTruckTargetTonnage(t, lastLC);
                        SetTruckAsActive(t);
                    }
                    else
                    {
                        RemoveTruckFromView(t);
                    }
                }
            }
            else //Reminder-mode
            {
                //Update history
                SavePositionHistory();
                UpdateHistory();
            }
            // Runs after both the present and the past branch, so overlap spacing always reflects
            // the latest X values.
            SetOverlapOffsets();
        }

        private void SetTruckTargetTonnage(CircuitDeviceViewModel t, TruckLoadCycle lastLC)
        {
            // A missing target from the cycle becomes 0.
            t.TargetTonnage = lastLC.TargetTons.GetValueOrDefault();
        }

        private void AddTruckToCircuit(CircuitDeviceViewModel t, TruckLoadCycle lastLC)
        {
            // Direction is decided first, because both the distance calculation and the collection
            // choice depend on it.
            bool headingToLoad = IsTruckHeadingToLoader(t.Device, lastLC, t.CurrentTonnageParameter);
            UpdateRelativeLocation(t, headingToLoad);
        }

        /// <summary>
        /// A tonnage reading taken before the cycle's end is treated as stale, so the truck is
        /// heading to the loader. Otherwise a positive tonnage means loaded, heading to the dump,
        /// and zero or less means empty, heading to the loader.
        /// </summary>
        private bool IsTruckHeadingToLoader(Device t, TruckLoadCycle lastLC, ParameterValue currentTonnage)
        {
            bool headingToLoad = true;
            DeviceData deviceData = _serverRoot.GetDeviceData(t);
            if (lastLC.UtcEnd.GetValueOrDefault() > currentTonnage.UtcReadingTime)
                headingToLoad = true;
            else if (Convert.ToDouble(currentTonnage.Value) > 0)
                headingToLoad = false;
            else
                headingToLoad = true;

            return headingToLoad;
        }

        /// <summary>
        /// CalculateDistanceFromLoader also sets circuitVM.Position to the newest GPS point before
        /// now. Collection placement runs before UpdatePosition receives the distance.
        /// </summary>
        private void UpdateRelativeLocation(CircuitDeviceViewModel circuitVM, bool headingToLoad)
        {
            DeviceData deviceData = _serverRoot.GetDeviceData(circuitVM.Device);

            DateTime time = DateTime.UtcNow;

            double distance = CalculateDistanceFromLoader(circuitVM.Device, deviceData, headingToLoad, time, circuitVM);

            SetCircuitModelInCollections(headingToLoad, circuitVM, time);
            circuitVM.UpdatePosition(distance, headingToLoad, time);
        }

        /// <summary>
        /// Only the two travel collections are spread, and only when they hold at least two trucks;
        /// queued and dumping trucks keep their X values.
        /// </summary>
        private void SetOverlapOffsets()
        {
            if (_towardsDump.Count > 1)
            {
                SetOverlapOffsetsInCollection(_towardsDump);
            }

            if (_towardsLoad.Count > 1)
            {
                SetOverlapOffsetsInCollection(_towardsLoad);
            }
        }

        /// <summary>
        /// The marker width is taken as 70 pixels in canvas units: a width of 700 gives a ratio of
        /// 0.1, and an unknown width of 0 falls back to 0.1.
        /// </summary>
        private void SetOverlapOffsetsInCollection(ObservableCollection<CircuitDeviceViewModel> _keyCollection)
        {
            double ratio = 0.1;
            if (visualWidth > 0.0)
            {
                ratio = 70 / visualWidth;
            }

            IOrderedEnumerable<CircuitDeviceViewModel> orderedCollection = from vm in _keyCollection orderby vm.X select vm;
            IEnumerable<double> xValues = from vm in orderedCollection select vm.X;

            List<double> result = AdjustXValues(xValues, ratio);

            //Setting new values
            int i = 0;
            // The ordered query sorts again when this loop starts, before any X is written, so
            // result[i] matches the same order that produced xValues.
            foreach (CircuitDeviceViewModel circuit in orderedCollection)
            {
                circuit.X = result[i];
                i++;
            }
        }

        /// <summary>
        /// Adjust the xposition to avoid to many trucks clustered into one point.
        /// </summary>
        /// <param name="xValues">Enumerable of doubles, that represents the position of a Container/Modelit on a Canvas, expected in ascending order. </param>
        /// <param name="ratio">Ratio between element width and the width of the Canvas in pixels, home many elements that fits within the Canvas width.</param>
        /// <returns>The input values, adjusted with an certain offset if elements has a set of values that overlaps </returns>
        private List<double> AdjustXValues(IEnumerable<double> xValues, double ratio)
        {
            // Groups are formed by a threshold that grows with group size. Example, ratio 0.1,
            // input [0.2, 0.25, 0.38, 0.9]: 0.25 joins (gap 0.05 < 0.1), 0.38 joins (gap 0.13 <
            // 0.2), and 0.9 starts a new group (gap 0.52 ≥ 0.3).
            if (xValues.Count() > 1)
            {
                //Find all values being close to each other within a certain range
                Dictionary<double, List<double>> overlappingPositionsList = new Dictionary<double, List<double>>();

                // The first value of each group is its dictionary key. A new group starts only
                // after a positive gap, so keys increase and never repeat.
                double[] inputArray = xValues.ToArray();

                double previousPosition = inputArray[0];
                double currentKey = inputArray[0];
                overlappingPositionsList.Add(currentKey, new List<double>() { inputArray[0] });
                int nrOfInstances = 1;

                for (int i = 1; i < inputArray.Length; i++) // Skipping first instance
                {
                    if ((inputArray[i] - previousPosition) < (nrOfInstances * ratio))
                    {
                        overlappingPositionsList[currentKey].Add(inputArray[i]);
                        nrOfInstances++;
                    }
                    else
                    {
                        currentKey = inputArray[i];
                        overlappingPositionsList.Add(currentKey, new List<double>() { inputArray[i] });
                        nrOfInstances = 1;
                    }
                    previousPosition = inputArray[i];
                }

                //Insert offset into outlist
                List<double> outList = new List<double>();
                foreach (KeyValuePair<double, List<double>> entry in overlappingPositionsList)
                {
                    if (entry.Value.Count() > 1)
                    {
                        List<double> xValuesSubset = entry.Value;
                        // Groups that fit are fanned out to the right: [0.2, 0.25, 0.38] ends at
                        // 0.38 + 2×0.1 = 0.58 < 1 and becomes [0.2, 0.35, 0.58].
                        if (xValuesSubset.Last() + (xValuesSubset.Count - 1) * ratio < 1)
                        {
                            for (int i = 0; i < xValuesSubset.Count; i++)
                            {
                                outList.Add(xValuesSubset[i] + i * ratio);
                            }
                        }
                        else
                        {
                            // Groups that would pass 1 are fanned out to the left, so the last
                            // value stays put: [0.95, 0.97] becomes [0.85, 0.97].
                            for (int i = 0; i < xValuesSubset.Count; i++)
                            {
                                outList.Add(xValuesSubset[i] + (i - xValuesSubset.Count + 1) * ratio);
                            }
                        }
                    }
                    else
                    {
                        outList.Add(entry.Value[0]);
                    }
                }
                return outList;
            }
            else
            {
                // Zero or one value needs no spreading and is returned as is.
                return xValues.ToList();
            }
        }

        /// <summary>
        /// Rounds to the closest value according to ratio
        /// </summary>
        /// <param name="xPos">X-position value of a model-visual from VIs.Production.CircuitSettings.XValueInfos</param>
        /// <param name="ratio">ratio of width of container element to canvas in pixels. x &lt; 0 = 0; x &gt; 1 = 1;</param>
        private double RoundToRatio(double xPos, double ratio)
        {
            if (xPos < 0)
            {
                return 0;
            }
            if (xPos > 1)
            {
                return 1;
            }
            double i = 0;
            while (xPos >= i)
            {
                i += ratio;
            }
            if (i - xPos < (xPos - (i - ratio)))
            {
                return i;
            }
            return i - ratio;
        }

        /// <summary>
        /// Records a history entry for every stored position timestamp of each truck that is not
        /// yet recorded. A timestamp is used only if a cycle ended within one CycleTime before it
        /// and that cycle's loader is unset, matches this loader, or the viewed device is unset.
        /// </summary>
        private void SavePositionHistory()
        {
            //Loop through each truck in circuit
            foreach (CircuitDeviceViewModel vm in _allTrucks)
            {
                DeviceData deviceData = _serverRoot.GetDeviceData(vm.Device);

                //Step through all new positions
                foreach (DateTime time in deviceData.Positions.Keys.Where(p => !vm.HistoryExists(p)))
                {
                    TruckLoadCycle lastLC = deviceData.TruckLoadCycles.Values.LastOrDefault(lc => lc.UtcEnd < time && time - lc.UtcEnd < CycleTime);

                    //Check truck loadcycle
                    if (lastLC != null &&
                        (lastLC.Loader == null || this.Device == null || lastLC.Loader.Id == this.Device.Id))
                    {
                        // The first cycle of this loader that was loaded before the timestamp and
                        // ended after it means the truck was driving loaded towards the dump at
                        // that moment.
                        TruckLoadCycle nextLC = deviceData.TruckLoadCycles.Values.FirstOrDefault(lc =>
                                            lc.Loader != null &&
                                            lc.Loader == this.Device &&
                                            lc.UtcEnd > time &&
                                            lc.UtcLoad < time &&       //A cycle that should be registered
                                            lc.UtcLoad.HasValue);      //is heading to the loader

                        if (nextLC != null)
                        {
                            // Progress is measured from the load time. Example: 400 travelled of a
                            // 2000 loaded distance gives 0.2, stored with headingToLoad false.
                            double posV = CalculateDistanceBetweenTimes(deviceData, nextLC.UtcLoad.Value, time, false);
                            double totDist = nextLC.TravelLoadedDistance.HasValue ? nextLC.TravelLoadedDistance.Value : totalDistance;
                            double posVisual = ClampToVisualLimits(posV / totDist);
                            vm.InsertPositionHistory(posVisual, false, time);
                        }

                        else
                        {
                            // With no cycle in progress, the truck is taken to be returning empty
                            // since the last cycle ended. Example: 300 travelled of a 1000 empty
                            // distance gives (1000 − 300)/1000 = 0.7, stored as heading to the
                            // loader.
                            double posV = CalculateDistanceBetweenTimes(deviceData, lastLC.UtcEnd.Value, time, true);
                            double totDist = lastLC.TravelEmptyDistance.HasValue ? lastLC.TravelEmptyDistance.Value : totalDistance;
                            posV = totDist - posV; //Reversing so that higher distance error is given when driving towards the loader
                            double posVisual = ClampToVisualLimits(posV / totDist);
                            vm.InsertPositionHistory(posVisual, true, time);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Places each truck from its recorded history at the replay time. A zero or negative
        /// stored value is treated as heading to the loader, and X is its magnitude. A truck with
        /// no value at that time is taken out of all four collections.
        /// </summary>
        private void UpdateHistory()
        {
            foreach (CircuitDeviceViewModel cm in _allTrucks)
            {
                var replayTime = _root.UtcReplayTime;
                double? posV = cm.GetDistanceVectorAtTime(replayTime);
                if (posV != null)
                {
                    SetCircuitModelInCollections(posV <= 0, cm, replayTime);
                    cm.X = Math.Abs(posV.Value);
                }
                else
                {
                    if (_towardsDump.Contains(cm))
                    {
                        _towardsDump.Remove(cm);
                    }
                    if (_towardsLoad.Contains(cm))
                    {
                        _towardsLoad.Remove(cm);
                    }
                    if (QueueCollection.Contains(cm))
                    {
                        QueueCollection.Remove(cm);
                    }
                    if (DumpCollection.Contains(cm))
                    {
                        DumpCollection.Remove(cm);
                    }
                }
            }
            // Update overlap offsets
            SetOverlapOffsets();
        }

        /// <summary>
        /// Subscribes to the truck unit's position events once. IsActive guards against a second
        /// subscription, and trucks without a unit are never activated.
        /// </summary>
        private void SetTruckAsActive(CircuitDeviceViewModel t)
        {
            if (!t.IsActive && t.Device.Unit != null)
            {
                t.Device.Unit.PositionChanged += Unit_PositionChanged;
                t.IsActive = true;
            }
        }

        /// <summary>
        /// Unsubscribes if active and takes the truck out of every collection, but leaves it in
        /// _allTrucks so it can be shown again later.
        /// </summary>
        private void RemoveTruckFromView(CircuitDeviceViewModel t)
        {
            // Deactivate device
            if (t.IsActive)
            {
                t.Device.Unit.PositionChanged -= Unit_PositionChanged;
                t.IsActive = false;
            }

            // Remove truck as it has aborted it's loadcycle
            if (_towardsDump.Contains(t))
            {
                _towardsDump.Remove(t);
            }
            if (_towardsLoad.Contains(t))
            {
                _towardsLoad.Remove(t);
            }
            if (QueueCollection.Contains(t))
            {
                QueueCollection.Remove(t);
            }
            if (DumpCollection.Contains(t))
            {
                DumpCollection.Remove(t);
            }
        }

        /// <summary>
        /// Used on unload and on a cycle Clear; after it no truck model remains, and each has had
        /// its own event handlers released.
        /// </summary>
        private void ClearAllTrucks()
        {
            foreach (CircuitDeviceViewModel t in _allTrucks)
            {
                RemoveTruckFromView(t);
                t.UnregisterEvents();
            }
            _allTrucks.Clear();
        }

        /// <summary>
        /// Compares by id rather than by reference, and returns false when either device is null.
        /// </summary>
        private bool IsSameDevice(Device device)
        {
            return Device != null && device != null && device.Id == Device.Id;
        }

        /// <summary>
        /// Sums straight-line steps between consecutive stored positions from startTime up to, but
        /// excluding, time, in active-site coordinates. Keys t0, t1, t2 give |p2−p1| + |p1−p0|, and
        /// fewer than two keys give 0.
        /// </summary>
        private double CalculateDistanceBetweenTimes(DeviceData deviceData, DateTime startTime, DateTime time, bool headingToLoad)
        {
            double posV = 0;
            DateTime[] keys = deviceData.Positions.Keys.Where(k => (startTime <= k && k < time)).ToArray();
            for (int i = keys.Count() - 1; i > 0; i--)
            {
                GpsPosition pos1 = deviceData.Positions[keys[i]];
                GpsPosition pos0 = deviceData.Positions[keys[i - 1]];
                System.Windows.Point p1 = pos1.GetLocation(_root.ActiveSite.Srs);
                System.Windows.Point p0 = pos0.GetLocation(_root.ActiveSite.Srs);

                double distX = (p1 - p0).Length;
                posV += distX;
            }
            return posV;
        }

        /// <summary>
        /// Walks backwards from the newest position before time, summing steps until IsCloserToKey
        /// rejects a point, then normalises by totalDistance. X is the distance from the loader:
        /// with a total of 1000 and 300 travelled, heading to the loader gives 0.7 and heading to
        /// the dump gives 0.3.
        /// </summary>
        private double CalculateDistanceFromLoader(Device t, DeviceData deviceData, bool headingToLoad,
            DateTime time, CircuitDeviceViewModel circuitVM)
        {
            double posV = 0;
            GpsPosition prevPos = null;
            TruckLoadCycle lastLC = deviceData.TruckLoadCycles.Values.LastOrDefault(lc => lc.UtcEnd < time);
            DateTime[] keys = deviceData.Positions.Keys.Where(k => k < time).ToArray();
            //Acculumate y from nearest pos datetime to now
            foreach (DateTime key in keys.AsEnumerable().Reverse())
            {
                GpsPosition pos = deviceData.Positions[key];
                if (prevPos != null)
                {
                    if (!IsCloserToKey(pos, headingToLoad, lastLC))
                        break;
                    System.Windows.Point p1 = pos.GetLocation(_root.ActiveSite.Srs);
                    System.Windows.Point p0 = prevPos.GetLocation(_root.ActiveSite.Srs);
                    double distX = (p1 - p0).Length;
                    posV += distX;
                }
                else
                {
                    // The newest point is not a step. It only sets the truck's displayed position
                    // and becomes the start of the backwards walk.
                    circuitVM.Position = pos;
                }
                prevPos = pos;
            }
            double relativeDistance = 0.1;

            if (headingToLoad)
            {
                relativeDistance = totalDistance - posV;
                if (relativeDistance < 0)
                    relativeDistance = 0;
            }
            else
            {
                relativeDistance = posV;
            }
            // Guards the division; note that this writes 1 back into the shared field.
            if (totalDistance <= 0)
                totalDistance = 1;
            return ClampToVisualLimits(relativeDistance / totalDistance);
        }

        /// <summary>
        /// Keeps one model per truck id, and only while a loader device is set.
        /// </summary>
        private void SetOrAddNewCircuitViewModel(Device t)
        {
            if (_allTrucks.SingleOrDefault(vm => vm.Device.Id == t.Id) == null && Device != null && t != null)
            {
                CircuitDeviceViewModel circuitVM = new CircuitDeviceViewModel(_serverRoot, _root, Device, t);
                _allTrucks.Add(circuitVM);
            }
        }

        /// <summary>
        /// Decides which collection holds the truck and sets its CircuitState. Queued, loading,
        /// dumping and inactive states return early; travel states fall through to the shared
        /// "towards" placement at the end.
        /// </summary>
        private void SetCircuitModelInCollections(bool headingToLoad, CircuitDeviceViewModel circuitVM, DateTime time)
        {
            if (_root.TimeMode == Infrastructure.TimeMode.Past)
            {
                // In past mode the state comes from the model's own history at the replay time,
                // not from distances; the headingToLoad argument is overridden for the two travel
                // states.
                circuitVM.SetStateAtTime(_root.UtcReplayTime);
                switch (circuitVM.State)
                {
                    case CircuitState.Queued: // Set CircuitState
                        _towardsDump.Remove(circuitVM);
                        _towardsLoad.Remove(circuitVM);
                        if (!QueueCollection.Contains(circuitVM))
                        {
                            QueueCollection.Add(circuitVM);
                        }
                        return;

                    case CircuitState.Loading: // Set CircuitState
                        _towardsDump.Remove(circuitVM);
                        _towardsLoad.Remove(circuitVM);
                        SetLoadingState(circuitVM);
                        return;

                    case CircuitState.Dumping: // Set CircuitState
                        _towardsDump.Remove(circuitVM);
                        _towardsLoad.Remove(circuitVM);
                        if (!DumpCollection.Contains(circuitVM))
                        {
                            DumpCollection.Add(circuitVM);
                        }
                        return;

                    case CircuitState.TowardsDump:
                        headingToLoad = false;
                        break;

                    case CircuitState.TowardsLoader:
                        headingToLoad = true;
                        break;

                    case CircuitState.Inactive:
                        _towardsDump.Remove(circuitVM);
                        _towardsLoad.Remove(circuitVM);
                        QueueCollection.Remove(circuitVM);
                        DumpCollection.Remove(circuitVM);
                        return;
                }
                // Update Payload Target State
                circuitVM.UpdatePayloadTargetState();
            }
            else // Realtime
            {
                var deviceData = _serverRoot.GetDeviceData(circuitVM.Device);
                var keyIndex = 0;
                GpsPosition currentGp;

                //Find if time is queued or loading
                if (_queuingRadius != null && _queuingRadius.Value != null &&
                    deviceData.Positions.TryGetLastLessThanOrEqual(time, out keyIndex, out currentGp))
                {
                    // Prefers the live loader position, falls back to the last load position, and
                    // leaves the collections unchanged if neither is known.
                    GpsPosition loaderGp = _position ?? _loadPosition;
                    if (loaderGp == null)
                    {
                        return;
                    }
                    System.Windows.Point p0 = loaderGp.GetLocation(_root.ActiveSite.Srs);
                    System.Windows.Point p1 = currentGp.GetLocation(_root.ActiveSite.Srs);

                    double distX = (p0 - p1).Length;
                    if (distX < (ulong)_queuingRadius.Value)
                    {
                        _towardsDump.Remove(circuitVM);
                        _towardsLoad.Remove(circuitVM);

                        // Inside the loading radius the truck is loading, whatever its direction.
                        // Inside only the queuing radius, just trucks heading to the loader are
                        // queued, while trucks leaving continue to the dump check.
                        if (_loadingRadius.Value != null && (distX < (ulong)_loadingRadius.Value)) //Set State Loading if close enough to loader
                        {
                            DumpCollection.Remove(circuitVM);
                            SetLoadingState(circuitVM);
                            return;
                        }
                        else if (headingToLoad) // Set LoadingState Queued when heading towards loader
                        {
                            DumpCollection.Remove(circuitVM);
                            if (!QueueCollection.Contains(circuitVM))
                            {
                                QueueCollection.Add(circuitVM);
                            }
                            if (circuitVM.State == CircuitState.Loading)
                            {
                                circuitVM.State = CircuitState.Queued;
                            }
                            return; // State changed to queued, done.
                        }
                    }

                    // Nested inside the queuing-radius check, so the dump radius is tested only
                    // when that parameter has a value and the truck has a position.
                    if (_dumpPosition != null)
                    {
                        System.Windows.Point dump = _dumpPosition.GetLocation(_root.ActiveSite.Srs);
                        if ((dump - p1).Length < (ulong)_dumpingRadius)
                        {
                            _towardsDump.Remove(circuitVM);
                            _towardsLoad.Remove(circuitVM);
                            QueueCollection.Remove(circuitVM);
                            if (!DumpCollection.Contains(circuitVM))
                            {
                                DumpCollection.Add(circuitVM);
                            }
                            return;
                        }
                    }
                }
            }

            // Set LoadingState Towards
            QueueCollection.Remove(circuitVM);
            DumpCollection.Remove(circuitVM);
            if (circuitVM.State == CircuitState.Loading)
            {
                circuitVM.State = CircuitState.TowardsDump;
            }

            // The truck moves to the collection for its current direction and is taken out of the
            // opposite one. It is added only if not already present, so its place in the
            // collection is kept.
            var highCol = _towardsDump; // Need these because of the dynamic direction of travel
            var lowCol = _towardsLoad;
            if (headingToLoad)
            {
                highCol = _towardsLoad;
                lowCol = _towardsDump;
                circuitVM.State = CircuitState.TowardsLoader;
            }
            else
            {
                circuitVM.State = CircuitState.TowardsDump;
            }

            if (!highCol.Contains(circuitVM))
            {
                if (lowCol.Contains(circuitVM))
                {
                    lowCol.Remove(circuitVM);
                }
                highCol.Add(circuitVM);
            }
        }

        /// <summary>
        /// The loading truck is always at index 0 of QueueCollection, whether it is moved there or
        /// inserted.
        /// </summary>
        private void SetLoadingState(CircuitDeviceViewModel circuitVM)
        {
            if (QueueCollection.Contains(circuitVM))
            {
                int index = QueueCollection.IndexOf(circuitVM);
                QueueCollection.Move(index, 0);
            }
            else
            {
                QueueCollection.Insert(0, circuitVM);
            }
            circuitVM.State = CircuitState.Loading;
        }

        /// <summary>
        /// Heading to the loader, points after the last cycle's end belong to the current leg.
        /// Heading to the dump, the cutoff is the cycle end plus the cycle's load-to-end duration:
        /// load at minute 0 and end at minute 30 give a cutoff at minute 60.
        /// </summary>
        private bool IsCloserToKey(GpsPosition pos, bool headingToLoad, TruckLoadCycle lastLoadCycle)
        {
            if (headingToLoad)
            {
                if (pos.UtcDate > lastLoadCycle.UtcEnd)
                    return true;
            }
            else
            {
                DateTime time = lastLoadCycle.UtcEnd.Value.AddTicks((long)lastLoadCycle.UtcEnd.Value.Ticks - (long)lastLoadCycle.UtcLoad.Value.Ticks);
                if (pos.UtcDate > time)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps X within the canvas range 0 to 1.
        /// </summary>
        private double ClampToVisualLimits(double p)
        {
            if (p < 0.00)
                return 0.00;
            return Math.Min(p, 1.0);
        }

        public ObservableCollection<CircuitDeviceViewModel> TowardsDump
        {
            get { return _towardsDump; }
        }

        public ObservableCollection<CircuitDeviceViewModel> TowardsLoad
        {
            get { return _towardsLoad; }
        }

        public ObservableCollection<CircuitDeviceViewModel> QueueCollection
        {
            get { return _queueCollection; }
        }

        public ObservableCollection<CircuitDeviceViewModel> DumpCollection
        {
            get { return _dumpCollection; }
        }

        /// <summary>
        /// Raises a change notification only when the value actually changes.
        /// </summary>
        public TimeSpan CycleTime
        {
            get { return _cycleTime; }
            set
            {
                if (_cycleTime != value)
                {
                    _cycleTime = value;
                    RaisePropertyChanged("CycleTime");
                }
            }
        }

        /// <summary>
        /// Values below 1, including the 0.01 fallback, are reported as unknown.
        /// </summary>
        public double? TotalDistance
        {
            get
            {
                if (totalDistance < 1)
                {
                    return null;
                }
                else
                {
                    return totalDistance;
                }
            }
        }

        /// <summary>
        /// Setting it raises no notification; the new width takes effect on the next overlap pass.
        /// </summary>
        public double VisualWidth
        {
            get
            {
                return visualWidth;
            }
            set
            {
                visualWidth = value;
            }
        }
    }
}
