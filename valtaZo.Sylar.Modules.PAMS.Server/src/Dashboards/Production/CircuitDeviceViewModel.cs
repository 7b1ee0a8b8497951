/*
 * Tracks one truck's circuit state, its position between loader and dump, and its payload grade
 * for a dashboard. At construction it pulls the device's production state records from the
 * server's timed status history into a time series keyed by start time, and history change events
 * keep adding to it. SetStateAtTime maps those records to a CircuitState for replay, while
 * UpdateStatus maps the latest finished record in live mode. Positions feed X for display and a
 * signed distance history for replay lookups. The payload grade is recomputed on every read of
 * PayloadTargetState, and the event handlers stay attached until Dispose or UnregisterEvents.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Linq;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    public class CircuitDeviceViewModel : NotificationObject, IDisposable
    {
        private bool _isHeadingToDump;
        private bool _isLoaded; 
        private Device _device;
        private double _x;
        private double _adjustedX;
        private int _overlapOffset;
        private CircuitState _state;
        private GpsPosition _position;
        private ServerRoot _serverRoot;
        /// <summary>
        /// Target used only in live mode; playback grades against each load cycle's own TargetTons.
        /// </summary>
        private double _targetTonnage;
        private Root _root;
        private bool _isActive;
        /// <summary>
        /// Live tonnage parameter for this device, fetched again from the server each time the mode
        /// returns to Live.
        /// </summary>
        private ParameterValue _currentTonnage;
        /// <summary>
        /// Last ratio computed by CalculatePayloadTargetState, as a whole percent; it only changes
        /// when PayloadTargetState is read.
        /// </summary>
        private int _payloadTargetPercentage = 0;
        /// <summary>
        /// Tonnage used outside live mode; the getter ignores it while live.
        /// </summary>
        private double _currentTonnageValue;

        public double X
        {
            get { return _x; }
            set
            {
                if (_x != value)
                {
                    // Clamps to the range 0 to 1, so 1.3 is stored as 1 and -0.2 as 0; the change
                    // test above compares the unclamped value.
                    _x = value < 0 ? 0 : value > 1 ? 1 : value;
                    RaisePropertyChanged("X");
                    RaisePropertyChanged("CurrentTonnageValue");
                    AdjustedX = _x; //Reset the position to what the value is. This allows us to re-position them in a gridview based on other circuit states in the dashboard
                }
            }
        }

        public double AdjustedX
        {
            get { return _adjustedX; }
            set
            {
                if (_adjustedX != value)
                {
                    _adjustedX = value < 0 ? 0 : value > 1 ? 1 : value;
                    RaisePropertyChanged("AdjustedX");
                }
            }
        }

        public int Y { get; set; }

        public int OverlapOffset
        {
            get { return _overlapOffset; }
            set
            {
                // Raises a change notification even when the value is unchanged.
                _overlapOffset = value;
                RaisePropertyChanged("OverlapOffset");
            }
        }

        /// <summary>
        /// Keyed by each record's UtcStart; records without a start time never enter, and the first
        /// record for a given start time wins.
        /// </summary>
        private TimeSeries<ProductionStateRecord> _productionStateRecords = new TimeSeries<ProductionStateRecord>();

        /// <summary>
        /// Distance from the loader per timestamp, stored negative while the truck heads back to
        /// the loader, so one number carries both distance and direction.
        /// </summary>
        private TimeSeries<double> _vectoredHistory = new TimeSeries<double>();
        public CircuitDeviceViewModel(ServerRoot serverRoot, Root root, Device loader, Device self)
        {
            Device = self;
            _serverRoot = serverRoot;
            _root = root;

            // These subscriptions let both roots hold a reference to this instance until
            // UnregisterEvents detaches them.
            _serverRoot.TimedStatusHistoryChanged += ServerRoot_TimedStatusHistoryChanged;
            _root.TimeModeChanged += Root_TimeModeChanged;          
            // IsActive is still false on the next calls, so UpdateStatus leaves State at its
            // default here.
            IsActive = false;

            // The fixed parameter id 486539266u selects the tonnage value read live; the same id
            // is used again when returning to Live mode.
            _currentTonnage = _serverRoot.GetLiveParameterOrAddNew(Device, 486539266u);
            UpdateStatus();
            SetProductionStateRecordsHistory();           
        }

        private void Root_TimeModeChanged(object sender, EventArgs e)
        {
            // Entering a non-live mode registers this instance with the history reference counter,
            // and returning to Live removes it again and refreshes the live tonnage parameter.
            if(_root.TimeMode == TimeMode.Present)
            {
                _currentTonnage = _serverRoot.GetLiveParameterOrAddNew(Device, 486539266u);
                _serverRoot.ParameterHistoryReferenceCounter.Decrement(this);
            }
            else
            {
                _serverRoot.ParameterHistoryReferenceCounter.Increment(this);
            }
        }

        private void SetProductionStateRecordsHistory()
        {
            // Devices are matched by Id, so a different Device instance with the same Id still
            // counts.
            var records =
                _serverRoot.TimedStatusHistory.Where(o =>
                {
                    var record = o as TimedStatusRecord;
                    return record is ProductionStateRecord && Device != null && record.Device != null && record.Device.Id == Device.Id;
                }).Cast<ProductionStateRecord>();
            foreach (var record in records)
            {
                SetProductionStateRecord(record);
            }
        }

        private void SetProductionStateRecord( ProductionStateRecord record)
        {
            if (record.UtcStart.HasValue)
            {
                if (!_productionStateRecords.ContainsKey(record.UtcStart.Value))
                {
                    _productionStateRecords.Add(record.UtcStart.Value, record);
                }
            }
        }

        /// <summary>
        /// Replay path: it takes the record keyed at or before time and maps its ProductionState to
        /// a CircuitState. With no such record, or for an unlisted state, the result is Inactive.
        /// </summary>
        public void SetStateAtTime(DateTime time)
        {            
            ProductionStateRecord record;
            int i = 0;
            if(_productionStateRecords.TryGetLastLessThanOrEqual(time, out i, out record))
            {
                switch (record.State)
                {
                    case ProductionState.Queued:
                    case ProductionState.Moving:
                    case ProductionState.Ready:
                    case ProductionState.WaitingInQueue:
                        State = CircuitState.Queued;
                        break;
                    case ProductionState.Loading:
                        State = CircuitState.Loading;
                        break;
                    case ProductionState.Dumping:
                        State = CircuitState.Dumping;
                        break;
                    case ProductionState.Hauling:
                    case ProductionState.TrolleyingOnRamp:
                    case ProductionState.WaitingHaul:
                        State = CircuitState.TowardsDump;
                        // Only the hauling group refreshes the replay tonnage, so State and
                        // CurrentTonnageValue move together only on the way to the dump.
                        UpdateTonnage(time);
                        break;
                    case ProductionState.Returning:
                    case ProductionState.WaitingReturn:
                        State = CircuitState.TowardsLoader;
                        break;
                    default:
                        State = CircuitState.Inactive;
                        break;
                }                             
            }
            else
            {
                State = CircuitState.Inactive;
            }
        }

        private void UpdateTonnage(DateTime time)
        {
            // Picks the last cycle in the collection's order whose load time is strictly before
            // time; with none, the previous tonnage stays.
            var loadCycle = _serverRoot.TruckLoadCycles.Where(lc => IsSameDevice(lc.Device) && lc.UtcLoad < time).LastOrDefault();
            if (loadCycle != null)
            {
                CurrentTonnageValue = loadCycle.Tonnage ?? 0;
                RaisePropertyChanged("CurrentTonnageValue");

            }

        }

        private void ServerRoot_TimedStatusHistoryChanged(object sender, EntitiesChangedEventArgs<TimedStatusRecord> e)
        {
            // Live mode re-derives State from the whole history on each add or remove, while both
            // modes pass the changed production records to SetProductionStateRecord.
            if (e.Action == EntitiesChangedAction.Update || e.Action == EntitiesChangedAction.Remove)
            {
                if(_root.TimeMode == TimeMode.Present)
                {
                    UpdateStatus();
                }
                foreach(var item in e.ChangedItems)
                {
                    // Unlike the Id comparisons elsewhere, this matches the device by reference.
                    if(item is ProductionStateRecord && item.Device == Device)
                    {
                        SetProductionStateRecord(item as ProductionStateRecord);                        
                    }
                    
                }
            }
            if(e.Action == EntitiesChangedAction.Clear)
            {
                // A Clear empties only the state series; the position history is untouched.
                _productionStateRecords.Clear();
            }
        }

        /// <summary>
        /// Live path: it looks for the last record in history order for this device that ended at
        /// or before the current UTC time, so a record still running is not used. The mapping
        /// matches SetStateAtTime, and nothing happens while IsActive is false.
        /// </summary>
        private void UpdateStatus()
        {            
            if (IsActive)
            {                
                var status = _serverRoot.TimedStatusHistory.LastOrDefault(o =>
                {
                    var record = o as TimedStatusRecord;
                    return record is ProductionStateRecord && Device != null && record.Device != null && record.Device.Id == Device.Id && record.UtcEnd <= DateTime.UtcNow;
                }) as ProductionStateRecord;
               
                if (status != null)
                {                    
                    switch (status.State)
                    {
                        case ProductionState.Queued:
                        case ProductionState.Moving:
                        case ProductionState.Ready:
                        case ProductionState.WaitingInQueue:
                            State = CircuitState.Queued;
                            break;                                                    
                        case ProductionState.Loading: 
                            State = CircuitState.Loading;
                            break;
                        case ProductionState.Dumping: 
                            State = CircuitState.Dumping;
                            break;
                        case ProductionState.Hauling:
                        case ProductionState.TrolleyingOnRamp:
                        case ProductionState.WaitingHaul:
                            State = CircuitState.TowardsDump;
                            break;
                        case ProductionState.Returning:
                        case ProductionState.WaitingReturn:
                            State = CircuitState.TowardsLoader;
                            break;
                        default:
                            State = CircuitState.Inactive;
                            break;
                    }
                }
                else
                {
                    State = CircuitState.Inactive;
                }
            }
            
        }

        private bool IsSameDevice(Device device)
        {
            return Device != null && device != null && device.Id == Device.Id;
        }

        public bool IsHeadingToDump
        {
            get { return _isHeadingToDump; }
            set
            {
                if (_isHeadingToDump != value)
                {
                    _isHeadingToDump = value;
                    RaisePropertyChanged("IsHeadingToDump");
                }
            }
        }

        public bool IsLoaded
        {
            get { return _isLoaded; }
            set
            {
                if (_isLoaded != value)
                {
                    _isLoaded = value;
                    RaisePropertyChanged("IsLoaded");
                }
            }
        }

        public Device Device
        {
            get { return _device; }
            set
            {
                if (value != _device)
                {
                    _device = value;
                    RaisePropertyChanged("Device");
                }
            }
        }

        /// <summary>
        /// Only the distance is applied; headingToLoad and dateTime are not used here.
        /// </summary>
        internal void UpdatePosition(double distanceFromLoader, bool headingToLoad, DateTime dateTime)
        {
            X = distanceFromLoader;                       
        }

        /// <summary>
        /// Adds a point to the signed history unless the entry at or before dateTime already holds
        /// the same signed distance, which keeps the history small while the truck stands still.
        /// </summary>
        internal void InsertPositionHistory(double distanceFromLoader, bool headingToLoad, DateTime dateTime)
        {
            int index;
            double value;
            if (_vectoredHistory.TryGetLastLessThanOrEqual(dateTime, out index, out value))
            {
                if (value == (headingToLoad ? -1 * distanceFromLoader : distanceFromLoader))
                {
                    //Don't stash the data, as it's going to be the same. This is an optimization for reducing the size of the circuit history
                    return; 
                }
            }
            // A distance of 0.4 heading to the loader is stored as -0.4, and heading to the dump
            // as 0.4.
            double newValue = headingToLoad ? -1 * distanceFromLoader : distanceFromLoader;
            _vectoredHistory.Add(dateTime, newValue);
        }
                
        /// <summary>
        /// Returns the signed distance from the latest entry at or before utcTime, but only if that
        /// entry is less than 15 minutes older. An entry 14 minutes old is returned; one 16 minutes
        /// old gives null, as does an empty history.
        /// </summary>
        public double? GetDistanceVectorAtTime(DateTime utcTime)
        {
            int indexOfLast;
            if (_vectoredHistory.TryGetIndexOfLastLessThanOrEqual(utcTime, out indexOfLast))
            {
                var timeOfLast = _vectoredHistory.Keys[indexOfLast];

                //Check to make sure the closest value is not a long while ago. (Something is not right)
                if (utcTime - timeOfLast < TimeSpan.FromMinutes(15))
                    return _vectoredHistory.Values[indexOfLast];
            }
            return null;
        }

        /// <summary>
        /// True only when an entry exists at exactly this timestamp, not merely one before it.
        /// </summary>
        internal bool HistoryExists(DateTime time)
        {
            if (_vectoredHistory.Count > 0)
            {
                int index;
                return _vectoredHistory.TryGetIndexOfLastLessThanOrEqual(time, out index) && _vectoredHistory.Keys[index] == time;
            }
            return false;
        }

        public CircuitState State
        {
            get { return _state; }
            set
            {
                if (_state != value)
                {
                    _state = value;
                    RaisePropertyChanged("State");
                    // The payload grade is a computed property, so it is re-announced whenever the
                    // circuit state changes.
                    RaisePropertyChanged("PayloadTargetState");
                }
            }
        }

        public PayloadTargetState PayloadTargetState
        {
            get
            {
                // Recomputed on every read; each read also updates PayloadTargetPercentage as a
                // side effect.
                return GetPayloadTargetState();
                
            }
        }

        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (value != _isActive)
                {
                    _isActive = value;
                    RaisePropertyChanged("IsActive");
                }
            }
        }

        public GpsPosition Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public ParameterValue CurrentTonnageParameter
        {
            get { return _currentTonnage; }
            set { _currentTonnage = value; }
        }

        public double CurrentTonnageValue
        {
            get
            {
                if(_root.TimeMode == TimeMode.Present)
                {
                    // Converts the parameter's boxed value on each read.
                    return Convert.ToDouble(CurrentTonnageParameter.Value);
                }
                return _currentTonnageValue;
            }
            set
            {
                // Stored in every mode, but read back only outside Live mode.
                _currentTonnageValue = value;
                RaisePropertyChanged("CurrentTonnageValue");
            }
        }

        public double TargetTonnage
        {
            get { return _targetTonnage; }
            set { _targetTonnage = value; }
        }

        public int PayloadTargetPercentage
        {
            get { return _payloadTargetPercentage; }
            set
            {
                _payloadTargetPercentage = value;
                RaisePropertyChanged("PayloadTargetPercentage");
            }
        }

        /// <summary>
        /// In playback it uses the device's load cycle at or before the replay time, and only while
        /// that cycle has not yet ended. Otherwise the result is Undefined. In live mode it grades
        /// only when the parameter's value is a boxed float.
        /// </summary>
        private PayloadTargetState GetPayloadTargetState()
        {
            if (_root.TimeMode == TimeMode.Past)
            {
                var deviceData = _serverRoot.GetDeviceData(Device);
                TruckLoadCycle loadCycle;
                int index;
                if (deviceData.TruckLoadCycles.TryGetLastLessThanOrEqual(_root.UtcReplayTime, out index, out loadCycle))
                {
                    if (loadCycle.UtcEnd > _root.UtcReplayTime)
                    {
                        return CalculatePayloadTargetState(loadCycle.Tonnage ?? 0, loadCycle.TargetTons ?? 0);
                    }
                }
                return PayloadTargetState.Undefined;
            }
            else
            {
                if (_currentTonnage != null && _currentTonnage.Value is float)
                {
                    return CalculatePayloadTargetState((float)_currentTonnage.Value, TargetTonnage);
                }
                return PayloadTargetState.Undefined;
            }
        }

        /// <summary>
        /// Grades tonnage as a share of target. For 95 of 100 the share is 0.95, giving 95 percent
        /// and Green. For 115 of 100 the share is 1.15, giving Yellow. For 130 of 100, or for 40 of
        /// 100, the result is Red.
        /// </summary>
        private PayloadTargetState CalculatePayloadTargetState(double tonnage, double target)
        {
            // A zero target makes the ratio infinite or NaN, which fails both range tests and ends
            // in Red.
            var payload = tonnage / target;
            PayloadTargetPercentage = (int)(payload * 100);
            // Because the lower bound is exclusive, exactly 0.5 is Red and exactly 1.1 is Green.
            if (IsBetween(payload, 0.5, 1.1))
            {
                return PayloadTargetState.Green;
            }
            else if (IsBetween(payload, 1.1, 1.2))
            {
                return PayloadTargetState.Yellow;
            }
            else
            {
                return PayloadTargetState.Red;
            }
        }

        private bool IsBetween(double val, double startValue, double endValue)
        {
            return startValue < val && val <= endValue;
        }

        /// <summary>
        /// Detaches both handlers; until this runs, the view model keeps receiving history and mode
        /// events.
        /// </summary>
        internal void UnregisterEvents()
        {
            _serverRoot.TimedStatusHistoryChanged -= ServerRoot_TimedStatusHistoryChanged;
            _root.TimeModeChanged -= Root_TimeModeChanged;
        }

        internal void ClearPositionHistory()
        {
            _vectoredHistory.Clear();           
        }

        #region IDisposable implementation
        public void Dispose()
        {
            Dispose(true);
        }
        protected virtual void Dispose(bool disposing)
        {
            this.UnregisterEvents();
        }

        ~CircuitDeviceViewModel()
        {
            // The finalizer also detaches the handlers, though it cannot run while the
            // subscriptions above keep this instance reachable.
            Dispose(false);
        }
        #endregion

        /// <summary>
        /// Lets callers force the view to re-read the grade, for example after TargetTonnage or the
        /// replay time changes, since neither raises a notification itself.
        /// </summary>
        public void UpdatePayloadTargetState()
        {
            RaisePropertyChanged("PayloadTargetState");
        }
    }
}
