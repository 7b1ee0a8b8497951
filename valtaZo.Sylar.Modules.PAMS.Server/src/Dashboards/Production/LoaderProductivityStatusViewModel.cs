/*
 * Drives a per-machine production panel, keeping the loader's production rate, shift total,
 * targets, activity, delay, operator, location, material and dump destination as bindable
 * properties. When the view loads, it attaches the device's ProductionRates and refreshes every
 * value once. It then subscribes to load-cycle, status-history, position, replay-time, time-mode,
 * site-settings and time-resolution changes, and each of these re-runs the helpers it affects.
 * Every helper uses the wall-clock UTC time in live mode and the root's replay time in replay
 * mode, so the same code serves both. ViewUnloaded must undo every subscription and
 * reference-count increment that ViewLoaded made.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using Window = System.Windows.Window;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    public class LoaderProductivityStatusViewModel : DeviceContextViewModel
    {
        readonly ServerRoot _serverRoot;
        readonly valtaZo.Sylar.Infrastructure.Root _root;
        private readonly ITimeSpanService _timeSpanService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IProductionDataFactory _productionDataFactory;
        /// <summary>
        /// Source of the rate values. The setter subscribes to its PropertyChanged; ViewUnloaded
        /// unsubscribes and clears it.
        /// </summary>
        ProductionRates _productionRates;
        /// <summary>
        /// Only GetCurrentJobLoadCycles sets this, as a side effect of building its window.
        /// </summary>
        TimeSpan _cycleTime;
        /// <summary>
        /// Set by TryGetCribTimeFromDelays to the total recorded meal break time.
        /// </summary>
        TimeSpan _cribTimeFromDelays;

        /// <summary>
        /// Placeholder shown when a value cannot be resolved; the string properties start with it.
        /// </summary>
        const string _unavailableText = "Not Available";

        #region Constructors

        public LoaderProductivityStatusViewModel(
            ServerRoot serverRoot,
            Infrastructure.Root root,
            ITimeSpanService timeSpanService,
            IEventAggregator eventAggregator,
            IProductionDataFactory productionDataFactory
            )
         : base(serverRoot)
        {
            _serverRoot = serverRoot;
            _root = root;
            _eventAggregator = eventAggregator;
            _timeSpanService = timeSpanService;
            _productionDataFactory = productionDataFactory;
        }

        #endregion

        #region Base Class Overrides


        public override void ViewLoaded(Device device)
        {
            base.ViewLoaded(device);

            // This must run before the updates below, because the rate getters return zero and
            // UpdateProdRate does nothing while _productionRates is null.
            ProductionRates = _productionDataFactory.GetProductionRatesOrAddNew(Device);

            UpdateProdRate();

            CalculateTotalProd();

            UpdateMaterials();

            UpdateActivityStatus();

            UpdateDelayStatus();

            UpdateOperator();

            UpdateLocation();

            UpdateDestination();

            // The handlers are attached only after the initial refresh, so each later event just
            // redoes the part it affects.
            _serverRoot.LoadCycleEntitiesChanged += ServerRoot_LoadCycleEntitiesChanged;
            _root.ReplayTimeChanged += Root_ReplayTimeChanged;
            _root.TimeModeChanged += Root_TimeModeChanged;
            // The history reference counters are incremented here and decremented in ViewUnloaded
            // with the same instance, so the two must stay paired.
            _serverRoot.TimedStatusHistoryReferenceCounter.Increment(this);
            _serverRoot.PositionHistoryReferenceCounter.Increment(this);
            _serverRoot.TimedStatusHistoryChanged += ServerRoot_TimedStatusHistoryChanged;
            _serverRoot.PositionHistoryChanged += ServerRoot_PositionHistoryChanged;

            _serverRoot.SiteSettingsChanged += SiteSettings_PropertyChanged;
            _root.ActiveSite.PropertyChanged += ActiveSite_PropertyChanged;

            _eventAggregator.GetEvent<TimeResolutionChangedEvent>().Subscribe(OnTimeResolutionChanged);

            // An existing Settings instance is kept; otherwise the server's dashboard settings are
            // used. LoadLoaderSiteSettings then copies this device's targets into the properties.
            if (Settings == null)
            {
                Settings = _serverRoot.DashboardSettings;
            }
            LoadLoaderSiteSettings();
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
            _serverRoot.LoadCycleEntitiesChanged -= ServerRoot_LoadCycleEntitiesChanged;

            if (_productionRates != null)
            {
                _productionRates.PropertyChanged -= ProductionRates_PropertyChanged;
            }
            _root.ReplayTimeChanged -= Root_ReplayTimeChanged;
            _root.TimeModeChanged -= Root_TimeModeChanged;
            _serverRoot.TimedStatusHistoryReferenceCounter.Decrement(this);
            _serverRoot.PositionHistoryReferenceCounter.Decrement(this);
            _serverRoot.TimedStatusHistoryChanged -= ServerRoot_TimedStatusHistoryChanged;
            _serverRoot.PositionHistoryChanged -= ServerRoot_PositionHistoryChanged;

            _serverRoot.SiteSettingsChanged -= SiteSettings_PropertyChanged;
            _root.ActiveSite.PropertyChanged -= ActiveSite_PropertyChanged;

            _eventAggregator.GetEvent<TimeResolutionChangedEvent>().Unsubscribe(OnTimeResolutionChanged);

            // Clearing the field lets the next ViewLoaded reattach. The ProductionRates setter
            // ignores a value equal to the current one, so without this the handler would stay
            // unsubscribed.
            _productionRates = null;
        }


        #endregion

        #region Event Handlers

        /// <summary>
        /// Property names are matched as strings. A unit-of-production change redoes both values,
        /// mass and volume units redo only the total, and rate units redo only the rate.
        /// </summary>
        void ActiveSite_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "UnitOfProduction" || e.PropertyName == "UnitOfMass" || e.PropertyName == "UnitOfVolume")
            {
                CalculateTotalProd();
            }
            if (e.PropertyName == "UnitOfProduction" ||
                e.PropertyName == "UnitOfMassRate" ||
                e.PropertyName == "UnitOfVolumetricRate")
            {
                UpdateProdRate();
            }
        }

        /// <summary>
        /// ProdRate and GoodProdRate are computed on every read, so forwarding any rate change as
        /// these two notifications is enough to refresh the bindings.
        /// </summary>
        private void ProductionRates_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("ProdRate");
            RaisePropertyChanged("GoodProdRate");
        }

        /// <summary>
        /// Moving the replay time shifts the reference time of every helper, so all values are
        /// recalculated in the same order as on load.
        /// </summary>
        void Root_ReplayTimeChanged(object sender, EventArgs e)
        {
            UpdateProdRate();
            CalculateTotalProd();
            UpdateMaterials();
            UpdateActivityStatus();
            UpdateDelayStatus();
            UpdateOperator();
            UpdateLocation();
            UpdateDestination();
        }

        /// <summary>
        /// The new interval comes from the application setting, not from the event argument.
        /// Nothing happens if no ProductionRates is attached.
        /// </summary>
        void OnTimeResolutionChanged(System.ComponentModel.PropertyChangedEventArgs obj)
        {
            int interval = valtaZo.Sylar.Modules.PAMS.Server.Properties.Settings.Default.ProductionDashboardTimeInterval;
            _productionRates?.SetInterval(interval);
        }

        void SiteSettings_PropertyChanged(object sender, EventArgs e)
        {
            LoadLoaderSiteSettings();
            CalculateTotalProd();
        }

        /// <summary>
        /// This needs at least one entry and a device. Copying the targets through the property
        /// setters writes the same values back to the entry, which leaves it unchanged and not
        /// dirty. The expected rate is then published to other listeners.
        /// </summary>
        void LoadLoaderSiteSettings()
        {
            if (Settings == null)
            {
                return;
            }

            var siteSettings = Settings.Entries;
            if (siteSettings.Count > 0 && Device != null)
            {
                var positionSettings = Settings.GetEntry(Device.Id);
                if (positionSettings != null)
                {
                    ExpectedProdRate = positionSettings.TargetRate;
                    ExpectedTotalProd = positionSettings.TargetTotal;
                    _eventAggregator.GetEvent<ExpectedValueChangedEvent>().Publish(new ExpectedValueChangedEventArgs { Device = Device, NewRate = ExpectedProdRate });
                }
            }
        }

        /// <summary>
        /// Switching between live and replay changes which time every helper uses, so everything is
        /// refreshed.
        /// </summary>
        void Root_TimeModeChanged(object sender, EventArgs e)
        {
            UpdateProdRate();
            CalculateTotalProd();
            UpdateMaterials();
            UpdateActivityStatus();
            UpdateDelayStatus();
            UpdateOperator();
            UpdateLocation();
            UpdateDestination();
        }

        /// <summary>
        /// Only additions and removals refresh material, destination and total. Any other action
        /// resets Material to the placeholder until a later refresh sets it again.
        /// </summary>
        private void ServerRoot_LoadCycleEntitiesChanged(object sender, EntitiesChangedEventArgs<TruckLoadCycle> e)
        {
            if (e.Action == EntitiesChangedAction.Update || e.Action == EntitiesChangedAction.Remove)
            {
                UpdateMaterials();
                UpdateDestination();
                CalculateTotalProd();
                return;
            }
            Material = _unavailableText;
        }

        /// <summary>
        /// Reacts only in live mode, and only when at least one changed record is a delay record.
        /// Activity, delay and operator are then refreshed and the dependent notifications raised.
        /// </summary>
        void ServerRoot_TimedStatusHistoryChanged(object sender, EntitiesChangedEventArgs<TimedStatusRecord> e)
        {
            if (e.ChangedItems.Any(r => r is DelayTimedStatusRecord) && _root.TimeMode == TimeMode.Present)
            {
                UpdateActivityStatus();
                UpdateDelayStatus();
                UpdateOperator();

                RaisePropertyChanged("DelayRecord");
                RaisePropertyChanged(nameof(OnTarget));
            }
        }

        /// <summary>
        /// Unlike the status handler, this runs in both time modes, but only for positions of this
        /// panel's device.
        /// </summary>
        void ServerRoot_PositionHistoryChanged(object sender, EntitiesChangedEventArgs<GpsPosition> e)
        {
            if (e.ChangedItems.Any(en => en != null && BelongsToDevice(en.Device)))
            {
                UpdateLocation();
            }
        }

        /// <summary>
        /// Returns false when either device is null. Devices are matched by Id, not by reference.
        /// </summary>
        bool BelongsToDevice(Device device)
        {
            return Device != null && device != null && device.Id == Device.Id;
        }

        #endregion

        #region Model Properties

        /// <summary>
        /// Null, or the instance already attached, is ignored, so assigning the same object twice
        /// does not subscribe twice.
        /// </summary>
        public ProductionRates ProductionRates
        {
            get
            {
                return _productionRates;
            }
            set
            {
                if (value != null && value != _productionRates)
                {
                    _productionRates = value;
                    _productionRates.PropertyChanged += ProductionRates_PropertyChanged;
                }
            }
        }

        public double ProdRate
        {
            get
            {
                return GetProductionRate();
            }
        }

        /// <summary>
        /// Live mode takes the latest computed rate, while replay mode asks for the rate at the
        /// replay time. Returns zero when no ProductionRates is attached.
        /// </summary>
        private double GetProductionRate()
        {
            if (_productionRates == null)
            {
                return 0.0;
            }
            if (_root.TimeMode == TimeMode.Present)
            {
                return _productionRates.GetLastProductionRate();
            }
            else
            {
                return _productionRates.GetProdRateAtTime(_root.UtcReplayTime);
            }
        }

        double _totalProd;
        /// <summary>
        /// Also raises OnTarget, because the productivity state depends on the total.
        /// </summary>
        public double TotalProd
        {
            get { return _totalProd; }
            set
            {
                if (value != _totalProd)
                {
                    _totalProd = value;
                    RaisePropertyChanged("TotalProd");
                    RaisePropertyChanged(nameof(OnTarget));
                }
            }
        }

        string _activityRecord = _unavailableText;
        /// <summary>
        /// A null or empty value reads back as the placeholder, so updaters may assign either.
        /// </summary>
        public string ActivityRecord
        {
            get
            {
                if (!String.IsNullOrEmpty(_activityRecord))
                {
                    return _activityRecord;
                }
                return _unavailableText;
            }
            set
            {
                if (_activityRecord != value)
                {
                    _activityRecord = value;
                    RaisePropertyChanged("ActivityRecord");
                }
            }
        }

        string _delayRecord = _unavailableText;

        public string DelayRecord
        {
            get
            {
                if (!String.IsNullOrEmpty(_delayRecord))
                {
                    return _delayRecord;
                }
                return _unavailableText;
            }
            set
            {
                if (_delayRecord != value)
                {
                    _delayRecord = value;
                    RaisePropertyChanged("DelayRecord");
                }
            }
        }

        string _operator = _unavailableText;

        public string Operator
        {
            get
            {
                if (!String.IsNullOrEmpty(_operator))
                {
                    return _operator;
                }
                return _unavailableText;
            }
            set
            {
                if (_operator != value)
                {
                    _operator = value;
                    RaisePropertyChanged("Operator");
                }
            }
        }

        bool _isWorking = true;

        public bool IsWorking
        {
            get
            {
                return _isWorking;
            }
            set
            {
                if (_isWorking != value)
                {
                    _isWorking = value;
                    RaisePropertyChanged("IsWorking");
                }
            }
        }

        /// <summary>
        /// The comparison is strict: a rate equal to the target does not count as good.
        /// </summary>
        public bool GoodProdRate
        {
            get
            {
                return ProdRate > ExpectedProdRate;
            }
        }

        public Productivity OnTarget
        {
            get
            {
                return GetProductivity();
            }
        }

        double _expectedProductionRate = 0;
        /// <summary>
        /// Besides storing the value, the setter writes it into the device's settings entry,
        /// creating the entry if needed. Settings is marked dirty only when the entry actually
        /// differed.
        /// </summary>
        public double ExpectedProdRate
        {
            get
            {
                return _expectedProductionRate;
            }
            set
            {
                if (_expectedProductionRate != value)
                {
                    _expectedProductionRate = value;

                    if (Settings != null && Device != null)
                    {
                        var positionSettings = Settings.GetEntryOrAddNew(Device.Id);
                        if (positionSettings.TargetRate != value)
                        {
                            positionSettings.TargetRate = value;
                            Settings.IsDirty = true;
                        }
                    }


                    RaisePropertyChanged("ExpectedProdRate");
                }
            }
        }

        double _expectedTotalProd = 0;
        /// <summary>
        /// Stored and persisted the same way as ExpectedProdRate, and also raises OnTarget because
        /// the productivity check compares against it.
        /// </summary>
        public double ExpectedTotalProd
        {
            get
            {
                return _expectedTotalProd;
            }
            set
            {
                if (_expectedTotalProd != value)
                {
                    _expectedTotalProd = value;
                    if (Settings != null && Device != null)
                    {
                        var positionSettings = Settings.GetEntryOrAddNew(Device.Id);
                        if (positionSettings.TargetTotal != value)
                        {
                            positionSettings.TargetTotal = value;
                            Settings.IsDirty = true;
                        }
                    }

                    RaisePropertyChanged("ExpectedTotalProd");
                    RaisePropertyChanged(nameof(OnTarget));
                }
            }
        }

        string _location = _unavailableText;
        public string Location
        {
            get { return _location; }
            set
            {
                if (_location != value)
                {
                    _location = value;
                    RaisePropertyChanged("Location");
                }
            }
        }

        string _destination = _unavailableText;
        public string Destination
        {
            get { return _destination; }
            set
            {
                if (_destination != value)
                {
                    _destination = value;
                    RaisePropertyChanged("Destination");
                }
            }
        }

        string _material = _unavailableText;
        /// <summary>
        /// Unlike ActivityRecord, there is no fallback on read, so an empty string assigned by
        /// UpdateMaterials shows as empty.
        /// </summary>
        public string Material
        {
            get { return _material; }
            set
            {
                if (_material != value)
                {
                    _material = value;
                    RaisePropertyChanged("Material");
                }
            }
        }

        valtaZo.Sylar.Modules.PAMS.Server.Views.Dashboards.DashboardSettings _settings;
        public valtaZo.Sylar.Modules.PAMS.Server.Views.Dashboards.DashboardSettings Settings
        {
            get
            {
                return _settings;
            }
            private set
            {
                if (value != _settings)
                {
                    _settings = value;
                    RaisePropertyChanged("Settings");
                }
            }
        }

        /// <summary>
        /// Returns zero when no ProductionRates is attached.
        /// </summary>
        public int ProductionRateIntervalMinutes
        {
            get
            {
                if (_productionRates == null)
                {
                    return 0;
                }
                return _productionRates.ProdRateIntervalMinutes;
            }
        }

        /// <summary>
        /// Production at the current rate over one rate interval. For example, a rate of 600 with a
        /// 15-minute interval gives 600 × 15 / 60 = 150. The result is zero when no ProductionRates
        /// is attached.
        /// </summary>
        public double TotalProductionForRate
        {
            get
            {
                return ProdRate * (_productionRates?.ProdRateIntervalMinutes / 60.0 ?? 0.0);
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Takes the load cycles in the recent window from GetCurrentJobLoadCycles and names the
        /// dump geofence of the last one in enumeration order. It shows the placeholder when that
        /// cycle has no dump geofence, and "No Destination" when the window is empty.
        /// </summary>
        void UpdateDestination()
        {
            if (Data == null)
            {
                return;
            }

            // Get the current Destination for the current job (if any)
            var loadCycles = Data.LoaderLoadCycles.Values;
            var currentJobLoadCycles = GetCurrentJobLoadCycles(loadCycles);
            if(currentJobLoadCycles.Count() > 0)
            {
                var point = currentJobLoadCycles.Last().DumpPosition;
                Destination = (point != null && point.Geofence != null) ? point.Geofence.Name : _unavailableText;
            }
            else
            {
                Destination = "No Destination";
            }            
        }

        /// <summary>
        /// Takes the last load cycle at or before the reference time. If there is none, Material
        /// keeps its previous value.
        /// </summary>
        void UpdateMaterials()
        {
            if (Data == null)
            {
                return;
            }

            var loadCycles = Data.LoaderLoadCycles;
            var time = DateTime.UtcNow;
            if (_root.TimeMode == TimeMode.Past)
            {
                time = _root.UtcReplayTime;
            }
            TruckLoadCycle prevLoadCycle;
            int prevLoadCycleIndex = 0;
            if (loadCycles.TryGetLastLessThanOrEqual(time, out prevLoadCycleIndex, out prevLoadCycle))
            {
                Material = prevLoadCycle.Material != null ? prevLoadCycle.Material.Name : string.Empty;
            }
        }

        /// <summary>
        /// Delay and operator follow the same pattern: the last enabled record at or before the
        /// reference time supplies the name. With no record, or a record without an entity, the
        /// placeholder is shown.
        /// </summary>
        void UpdateActivityStatus()
        {
            DateTime time = DateTime.UtcNow;
            if (_root.TimeMode == TimeMode.Past)
            {
                time = _root.UtcReplayTime;
            }
            if (Data == null)
            {
                return;
            }

            ActivityTimedStatusRecord record;
            int index;

            if (Data.ActivityTimedStatusRecords.TryGetLastEnabledAtOrBefore(time, out index, out record))
            {
                ActivityRecord = record.Entity != null ? record.Entity.Name : _unavailableText;
            }
            else
            {
                ActivityRecord = _unavailableText;
            }
        }

        void UpdateDelayStatus()
        {
            var time = DateTime.UtcNow;
            if (_root.TimeMode == TimeMode.Past)
            {
                time = _root.UtcReplayTime;
            }

            if (Data == null)
            {
                return;
            }

            DelayTimedStatusRecord record;
            int index;

            if (Data.DelayTimedStatusRecords.TryGetLastEnabledAtOrBefore(time, out index, out record))
            {
                DelayRecord = record.Entity != null ? record.Entity.Name : _unavailableText;
            }
            else
            {
                DelayRecord = _unavailableText;
            }
        }

        void UpdateOperator()
        {
            var time = DateTime.UtcNow;
            if (_root.TimeMode == TimeMode.Past)
            {
                time = _root.UtcReplayTime;
            }

            if (Data == null)
            {
                return;
            }

            OperatorTimedStatusRecord record;
            int index;
            if (Data.OperatorTimedStatusRecords.TryGetLastEnabledAtOrBefore(time, out index, out record))
            {
                Operator = record.Entity != null ? record.Entity.Name : _unavailableText;
            }
            else
            {
                Operator = _unavailableText;
            }
        }

        /// <summary>
        /// Location is the geofence of the last position at or before the reference time, and
        /// otherwise the placeholder.
        /// </summary>
        void UpdateLocation()
        {
            var time = DateTime.UtcNow;
            if (_root.TimeMode == TimeMode.Past)
            {
                time = _root.UtcReplayTime;
            }

            if (Data == null)
            {
                return;
            }

            var positionHistory = Data.Positions;
            GpsPosition lastPosition;
            int lastIndex = 0;
            if (positionHistory.TryGetLastLessThanOrEqual(time, out lastIndex, out lastPosition))
            {
                if (lastPosition.Geofence != null)
                {
                    Location = lastPosition.Geofence.Name;
                }
                else
                {
                    Location = _unavailableText;
                }
            }
            else
            {
                Location = _unavailableText;
            }
        }

        /// <summary>
        /// Asks ProductionRates to recompute, then notifies both derived properties even when no
        /// ProductionRates is attached.
        /// </summary>
        void UpdateProdRate()
        {
            _productionRates?.UpdateProdRates();
            RaisePropertyChanged("ProdRate");
            RaisePropertyChanged("GoodProdRate");
        }

        /// <summary>
        /// Only enabled cycles loaded strictly before the reference time are counted. Volume sites
        /// divide each cycle's tonnage by its material density, so 300 at density 2.5 gives 120,
        /// and a cycle without material adds zero. Other sites sum the tonnage directly.
        /// </summary>
        void CalculateTotalProd()
        {
            var currentTime = DateTime.UtcNow;
            if (_root.TimeMode == TimeMode.Past)
            {
                currentTime = _root.UtcReplayTime;
            }

            if (Data == null)
            {
                return;
            }

            if (_root.ActiveSite.UnitOfProduction.Id == Infrastructure.UnitOfProductionInfo.Volume.Id)
            {
                TotalProd = Data.LoaderLoadCycles.Values.Where((lc) => lc.UtcLoad < currentTime && lc.IsEnabled).Sum(lc => lc.Material != null ? lc.Tonnage / lc.Material.Density : 0) ?? 0.0;
            }
            else
            {
                TotalProd = Data.LoaderLoadCycles.Values.Where((lc) => lc.UtcLoad < currentTime && lc.IsEnabled).Sum((lc) => lc.Tonnage) ?? 0.0;
            }
        }

        /// <summary>
        /// Publishes the rate even when it did not change, so listeners stay in step with the
        /// panel.
        /// </summary>
        public void ExecuteSetExpectedProd(double newValue)
        {
            ExpectedProdRate = newValue;
            RaisePropertyChanged("GoodProdRate");
            _eventAggregator.GetEvent<ExpectedValueChangedEvent>().Publish(new ExpectedValueChangedEventArgs { Device = Device, NewRate = ExpectedProdRate});
        }

        /// <summary>
        /// OnTarget is raised again so it refreshes even when the setter saw an unchanged value.
        /// </summary>
        public void ExecuteSetExpectedTotalProd(double newValue)
        {
            ExpectedTotalProd = newValue;
            RaisePropertyChanged(nameof(OnTarget));
        }

        /// <summary>
        /// The window ends at the reference time, or at now when the replay time is MinValue. It
        /// reaches back one hour, or twice the cycle time of the enabled cycles when that is
        /// positive, so a 6-minute cycle time gives a 12-minute window. Both bounds are exclusive,
        /// and an empty input is returned as is.
        /// </summary>
        private IEnumerable<TruckLoadCycle> GetCurrentJobLoadCycles(IEnumerable<TruckLoadCycle> allLoadCycles)
        {
            if (allLoadCycles.Count() == 0)
            {
                return allLoadCycles;
            }

            var endtime = _root.TimeMode == TimeMode.Past ? (_root.UtcReplayTime == DateTime.MinValue ? DateTime.UtcNow : _root.UtcReplayTime) : DateTime.UtcNow;
            var startTime = endtime.AddTicks(-1 * TimeSpan.FromHours(1).Ticks);

            _cycleTime = CircuitInfo.CalculateCycleTime(allLoadCycles.Where(lc => lc.IsEnabled));
            if (_cycleTime > TimeSpan.Zero)
            {
                startTime = endtime.AddTicks(-2 * _cycleTime.Ticks);
            }
            return allLoadCycles.Where(l => l.UtcLoad < endtime && l.UtcLoad > startTime).ToList();
        }

        /// <summary>
        /// Returns NoTarget when the total target is zero and OnTarget once the total exceeds it.
        /// Otherwise the shift start and end come from the time span service, falling back to the
        /// current date and the day after. After a meal-break adjustment, the ratio of remaining
        /// time to elapsed time is compared with the ratio of remaining production to production so
        /// far, which asks whether the average pace so far would cover what is left.
        /// </summary>
        Productivity GetProductivity()
        {
            var currentTime = DateTime.UtcNow;
            if (_root.TimeMode == TimeMode.Past)
            {
                currentTime = _root.UtcReplayTime;
            }

            if (ExpectedTotalProd == 0)
            {
                return Productivity.NoTarget;
            }
            if (TotalProd > ExpectedTotalProd)
            {
                return Productivity.OnTarget;
            }

            var timestampShiftEndTime = (_timeSpanService.TryGetUtcEndTime() != null) ? _timeSpanService.TryGetUtcEndTime() : _timeSpanService.GetCurrentUtcDate().AddDays(1);
            var timeRemaining = timestampShiftEndTime.Value - currentTime;

            var timestampShiftEndStartTime = (_timeSpanService.TryGetUtcStartTime() != null) ? _timeSpanService.TryGetUtcStartTime() : _timeSpanService.GetCurrentUtcDate();
            var timeElapsed = currentTime - timestampShiftEndStartTime.Value;

            // With a recorded meal break, the recorded break time is taken from elapsed time. Without one, an
            // hour is reserved from remaining time, so 3 h left becomes 2 h and less than an hour
            // left becomes zero.
            var cribTime = TimeSpan.FromHours(1);
            if (TryGetCribTimeFromDelays(cribTime))
            {
                cribTime = _cribTimeFromDelays;
                // Crib time already taken is deducted from the time elapsed
                if (timeElapsed > cribTime)
                {
                    timeElapsed = timeElapsed - cribTime;
                }
                else
                {
                    timeElapsed = TimeSpan.Zero;
                }
            }
            else if (timeRemaining > cribTime)
            {
                timeRemaining = timeRemaining - cribTime;
            }
            else
            {
                timeRemaining = TimeSpan.Zero;
            }

            var prodRequired = (ExpectedTotalProd - TotalProd);
            // With no elapsed time, any production counts as on target. With no elapsed time and
            // no production, a later check returns UnderTarget, so the division below never sees
            // zero elapsed ticks.
            if (timeElapsed == TimeSpan.Zero)
            {
                if (TotalProd > 0)
                {
                    return Productivity.OnTarget;
                }
            }
            if (timeRemaining == TimeSpan.Zero)
            {
                return Productivity.UnderTarget;
            }

            if (TotalProd == 0)
            {
                return Productivity.UnderTarget;
            }
            // For example, take a target of 1000, a total of 500, 4 h elapsed and 6 h remaining:
            // 6/4 = 1.5 exceeds 500/500 = 1.0, so the result is OnTarget. With only 3 h remaining,
            // 0.75 falls short and gives UnderTarget.
            if (((double)timeRemaining.Ticks / timeElapsed.Ticks) > (prodRequired / TotalProd))
            {
                return Productivity.OnTarget;
            }
            return Productivity.UnderTarget;
        }

        /// <summary>
        /// Returns true when the delay history holds at least one enabled record named exactly
        /// "Meal Break" that has both a start and an end time.
        /// </summary>
        private bool TryGetCribTimeFromDelays(TimeSpan cribTime)
        {
            if (Data == null)
            {
                return false;
            }

            var mealBreaks = Data.DelayTimedStatusRecords
                                .Where(record => record.Value != null && record.Value.Entity != null && record.Value.Entity.Name == "Meal Break" && record.Value.IsEnabled && record.Value.UtcEnd.HasValue && record.Value.UtcStart.HasValue)
                                .Select(r => r.Value);
            if (mealBreaks != null && mealBreaks.Count() > 0)
            {
                cribTime = TimeSpan.FromTicks(mealBreaks.Sum(r => (r.UtcEnd.Value - r.UtcStart.Value).Ticks));
                _cribTimeFromDelays = cribTime;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Delegates clearing to the attached ProductionRates, if there is one.
        /// </summary>
        private void ClearProdRates()
        {
            _productionRates?.ClearProdRates();
        }

        #endregion

    }
}
