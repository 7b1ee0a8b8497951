/*
 * Shows fuel level percent and remaining fuel for the region's current device. Update picks the
 * values: in Present mode it asks ServerRoot for live parameters by identifier, and in Past mode
 * it takes the last history sample at or before the replay time from Data. Update runs on device
 * change, on replay-time change in Past mode and on every parameter-history change. ViewLoaded and
 * ViewUnloaded register this instance with the live-parameter or parameter-history reference
 * counter for the current mode. A time-mode switch moves that registration between the two
 * counters.
 */
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Infrastructure;
using System;
using Microsoft.Practices.Prism;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    class FuelUnitHeadingViewModel : DeviceContextViewModel
    {
        #region Fields
        const uint FuelLevelPercentParameterId = 419430403u;
        const uint RemainingFuelVolumeParameterId = 419430426u;
        readonly IEventAggregator _eventAggregator;
        readonly Root _root;
        readonly ServerRoot _serverRoot;
        ParameterValue _fuelLevelPercent;
        ParameterValue _fuelLevelRemaining;
        #endregion

        #region Constructor

        public FuelUnitHeadingViewModel(IEventAggregator eventAggregator, Root root, ServerRoot serverRoot)
            : base(serverRoot)
        {
            _eventAggregator = eventAggregator;
            _root = root;
            _serverRoot = serverRoot;
        }

        /// <summary>
        /// Handlers are attached, then this instance is counted under the counter for the current
        /// mode. ViewUnloaded undoes both.
        /// </summary>
        public override void ViewLoaded(ObservableObject<object> context)
        {
            base.ViewLoaded(context);

            RegisterEventHandlers();
            if (_root.TimeMode == TimeMode.Present)
            {
                _serverRoot.LiveParametersReferenceCounter.Increment(this);
            }
            else
            {
                _serverRoot.ParameterHistoryReferenceCounter.Increment(this);
            }
        }

        /// <summary>
        /// The counter is chosen by the current mode, which matches the one last incremented,
        /// because _root_TimeModeChanged moves the registration while loaded.
        /// </summary>
        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
            UnregisterEventHandlers();
            if (_root.TimeMode == TimeMode.Present)
            {
                _serverRoot.LiveParametersReferenceCounter.Decrement(this);
            }
            else
            {
                _serverRoot.ParameterHistoryReferenceCounter.Decrement(this);
            }
        }
        #endregion

        #region Event Handling
        protected override void OnDeviceChanged()
        {
            base.OnDeviceChanged();
            Update();
        }

        private void RegisterEventHandlers()
        {
            _root.TimeModeChanged += _root_TimeModeChanged;
            _root.ReplayTimeChanged += _root_ReplayTimeChanged;
            _serverRoot.ParameterHistoryChanged += ServerRoot_ParameterHistoryChanged;

        }


        private void UnregisterEventHandlers()
        {
            _root.TimeModeChanged -= _root_TimeModeChanged;
            _root.ReplayTimeChanged -= _root_ReplayTimeChanged;
            _serverRoot.ParameterHistoryChanged -= ServerRoot_ParameterHistoryChanged;
        }

        /// <summary>
        /// Only the reference-counter registration is swapped here, by decrementing the old mode's
        /// counter and incrementing the new one's.
        /// </summary>
        private void _root_TimeModeChanged(object sender, EventArgs e)
        {
            if (_root.TimeMode == TimeMode.Present)
            {
                _serverRoot.ParameterHistoryReferenceCounter.Decrement(this);
                _serverRoot.LiveParametersReferenceCounter.Increment(this);
            }
            else
            {
                _serverRoot.LiveParametersReferenceCounter.Decrement(this);
                _serverRoot.ParameterHistoryReferenceCounter.Increment(this);
            }
        }

        private void _root_ReplayTimeChanged(object sender, EventArgs e)
        {
            if (_root.TimeMode == TimeMode.Past)
            {
                Update();
            }
        }

        private void ServerRoot_ParameterHistoryChanged(object sender, EntitiesChangedEventArgs<ParameterValue> obj)
        {
            Update();
        }

        /// <summary>
        /// Both results start as null and are written to the properties at the end. With no device
        /// or no Data, FuelLevelPercent and FuelRemaining become null.
        /// </summary>
        void Update()
        {
            ParameterValue fuelLevelPercent = null;
            ParameterValue fuelLevelRemaining = null;
            if (Device != null)
            {
                if (Data != null)
                {
                    if (_root.TimeMode == TimeMode.Present)
                    {
                        // In Present mode the live parameter for this device and identifier is
                        // taken, or a new one is added if none exists.
                        fuelLevelPercent = _serverRoot.GetLiveParameterOrAddNew(Device, FuelLevelPercentParameterId);
                        fuelLevelRemaining = _serverRoot.GetLiveParameterOrAddNew(Device, RemainingFuelVolumeParameterId);
                    }
                    else
                    {
                        int index;
                        // In Past mode the sample taken is the last one at or before the replay
                        // time, and the found index is not used.
                        Data.FuelLevelPercent.TryGetLastLessThanOrEqual(_root.UtcReplayTime, out index, out fuelLevelPercent);
                        Data.FuelLevelRemaining.TryGetLastLessThanOrEqual(_root.UtcReplayTime, out index, out fuelLevelRemaining);
                    }
                }
            }
            FuelLevelPercent = fuelLevelPercent;
            FuelRemaining = fuelLevelRemaining;
        }
        #endregion

        #region Data Access
        /// <summary>
        /// PropertyChanged is raised only when the new value differs by !=.
        /// </summary>
        public ParameterValue FuelLevelPercent
        {
            get { return _fuelLevelPercent; }
            set
            {
                if (value != _fuelLevelPercent)
                {
                    _fuelLevelPercent = value;
                    RaisePropertyChanged("FuelLevelPercent");
                }
            }
        }

        public ParameterValue FuelRemaining
        {
            get { return _fuelLevelRemaining; }
            set
            {
                if (value != _fuelLevelRemaining)
                {
                    _fuelLevelRemaining = value;
                    RaisePropertyChanged("FuelRemaining");
                }
            }
        }
        #endregion
    }
}
