/*
 * Publishes one tonnage figure for the unit in context through Tonnage. In the present time mode
 * it reads a live parameter of the first enabled device and follows live updates. In the past mode
 * it takes the load cycle in progress at the replay time. ViewLoaded subscribes to time mode,
 * replay time, load cycle, live parameter and device events and increments the reference counter
 * that fits the current mode; ViewUnloaded reverses both. A mode change moves the hold from one
 * counter to the other, so ViewUnloaded always releases the counter currently held.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager.Views
{
    public class UnitMapModelTrayViewModel: PamsUnitContextViewModel2
    {
        /// <summary>
        /// Parameter id of the tonnage live parameter. It is used both to read the current value
        /// and to filter live updates.
        /// </summary>
        private const uint TonnageParameterId = 486539266u;

        private readonly IEventAggregator _eventAggregator;
        private readonly Root _root;
        private readonly ServerRoot _serverRoot;

        private double _tonnage;

        public UnitMapModelTrayViewModel(
            IEventAggregator eventAggregator,
            Root root,
            ServerRoot serverRoot)
            : base(eventAggregator, serverRoot)
        {
            _serverRoot = serverRoot;
            _eventAggregator = eventAggregator;
            _root = root;
        }

        /// <summary>
        /// An initial value is read right away so Tonnage is correct before any event arrives. The
        /// counter incremented here must match the mode ViewUnloaded later sees.
        /// </summary>
        public override void ViewLoaded(ObservableObject<Object> context)
        {
            base.ViewLoaded(context);

            RegisterEventHandlers();

            if (_root.TimeMode == TimeMode.Present)
            {
                UpdateFromParameterValues();
                _serverRoot.LiveParametersReferenceCounter.Increment(this);
            }
            else
            {
                UpdateFromLoadCycles();
                _serverRoot.LoadCycleReferenceCounter.Increment(this);
            }
        }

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
                _serverRoot.LoadCycleReferenceCounter.Decrement(this);
            }
        }

        private void RegisterEventHandlers()
        {
            _root.TimeModeChanged += Instance_TimeModeChanged;
            _root.ReplayTimeChanged += Instance_ReplayTimeChanged;
            _serverRoot.LoadCycleEntitiesChanged += ServerRoot_LoadCycleEntitiesChanged;
            _serverRoot.LiveParameterValuesChanged += _serverRoot_LiveParameterValuesChanged;
            Devices.CollectionChanged += Devices_CollectionChanged;
        }

        private void UnregisterEventHandlers()
        {
            _root.TimeModeChanged -= Instance_TimeModeChanged;
            _root.ReplayTimeChanged -= Instance_ReplayTimeChanged;
            _serverRoot.LoadCycleEntitiesChanged -= ServerRoot_LoadCycleEntitiesChanged;
            _serverRoot.LiveParameterValuesChanged -= _serverRoot_LiveParameterValuesChanged;
            Devices.CollectionChanged -= Devices_CollectionChanged;
        }

        /// <summary>
        /// The value is refreshed from the new source first, then the counter hold is swapped,
        /// keeping exactly one counter held per loaded view.
        /// </summary>
        private void Instance_TimeModeChanged(object sender, EventArgs e)
        {
            if (_root.TimeMode == TimeMode.Present)
            {
                UpdateFromParameterValues();
                _serverRoot.LoadCycleReferenceCounter.Decrement(this);
                _serverRoot.LiveParametersReferenceCounter.Increment(this);
            }
            else
            {
                UpdateFromLoadCycles();
                _serverRoot.LiveParametersReferenceCounter.Decrement(this);
                _serverRoot.LoadCycleReferenceCounter.Increment(this);
            }
        }

        private void Instance_ReplayTimeChanged(object sender, EventArgs e)
        {
            if (_root.TimeMode == TimeMode.Past)
            {
                UpdateFromLoadCycles();
            }
        }

        private void ServerRoot_LoadCycleEntitiesChanged(object s, EntitiesChangedEventArgs<TruckLoadCycle> e)
        {
            if (_root.TimeMode == TimeMode.Past)
            {
                UpdateFromLoadCycles();
            }
        }

        /// <summary>
        /// Only Update actions are considered. If one batch holds several matching items, the last
        /// one wins.
        /// </summary>
        private void _serverRoot_LiveParameterValuesChanged(object sender, EntitiesChangedEventArgs<ParameterValue> e)
        {
            if (e.Action != EntitiesChangedAction.Update)
            {
                return;
            }

            foreach (var parameterValue in e.ChangedItems)
            {
                // An item counts only if it is the tonnage parameter, its device is enabled and
                // that device belongs to this view's unit.
                if (
                    parameterValue.ParameterId == TonnageParameterId
                    && parameterValue.Device.IsEnabled
                    && parameterValue.Device.Unit == this.Unit)
                {
                    this.Tonnage = Convert.ToDouble(parameterValue.Value);
                }
            }
        }

        private void Devices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_root.TimeMode == TimeMode.Past)
            {
                UpdateFromLoadCycles();
            }
            else
            {
                UpdateFromParameterValues();
            }
        }

        /// <summary>
        /// Devices are checked in order, and the first one with a cycle in progress at the replay
        /// time supplies the value. For example, at replay time 100 a cycle that started at 50 and
        /// ends at 105 (or has no end yet) qualifies, but one that ended at 95 does not, so the
        /// next device is tried. If no device qualifies, or the cycle's Tonnage is null, Tonnage
        /// becomes 0.
        /// </summary>
        private void UpdateFromLoadCycles()
        {
            double? tonnage = 0;

            foreach (Device device in this.Devices)
            {
                if (
                    _serverRoot
                    .GetDeviceData(device)
                    .TruckLoadCycles
                    .TryGetLastLessThanOrEqual(_root.UtcReplayTime, out int index, out TruckLoadCycle loadCycle)
                 && (loadCycle.UtcEnd == null || loadCycle.UtcEnd > _root.UtcReplayTime))
                {
                    tonnage = loadCycle.Tonnage;
                    break;
                }
            }

            this.Tonnage = tonnage.GetValueOrDefault();
        }

        /// <summary>
        /// Only the first enabled device is read, and GetLiveParameterOrAddNew supplies an entry
        /// for it. With no enabled device, Tonnage falls back to 0.
        /// </summary>
        private void UpdateFromParameterValues()
        {
            Device device = Devices.FirstOrDefault(d => d.IsEnabled);
            if (device != null)
            {
                ParameterValue parameterValue = _serverRoot.GetLiveParameterOrAddNew(device, TonnageParameterId);
                this.Tonnage = Convert.ToDouble(parameterValue.Value);
            }
            else
            {
                this.Tonnage = 0;
            }
        }

        /// <summary>
        /// The setter raises PropertyChanged only when the value actually differs, so repeated
        /// refreshes with the same figure do not notify bindings.
        /// </summary>
        public double Tonnage
        {
            get
            {
                return _tonnage;
            }
            private set
            {
                if (value != _tonnage)
                {
                    _tonnage = value;
                    this.RaisePropertyChanged(() => Tonnage);
                }
            }
        }
    }
}
