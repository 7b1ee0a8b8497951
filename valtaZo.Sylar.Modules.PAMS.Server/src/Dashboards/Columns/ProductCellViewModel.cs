/*
 * Sums tonnage for a device's load cycles that ended before the current or replayed time,
 * splitting it into Total for non-waste material and Waste for waste material. Update recomputes
 * both from scratch on each trigger: binding, a load cycle change that includes this device, or a
 * change of time mode or replay time. BindDevice also registers with the load cycle reference
 * counter, which UnbindDevice releases along with the event subscriptions.
 */
using System;
using System.Linq;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Columns
{
    using Root = valtaZo.Sylar.Infrastructure.Root;
    class ProductCellViewModel : DataCellViewModelBase
    {
        private int _total;
        private int _waste;
        private readonly ITimeService _timeService;
        readonly Root _root;

        public ProductCellViewModel( Device device, ServerRoot serverRoot, Root root, ITimeService timeService)
            : base( device, serverRoot)
        {
            _timeService = timeService;
            _root        = root;
        }

        public override void BindDevice()
        {
            // The fields are zeroed directly, without notification; Update resets them right away
            // and raises notifications through the properties.
            _total  = 0;
            _waste  = 0;

            Update();

            _serverRoot.LoadCycleEntitiesChanged += ServerRoot_LoadCycleEntitiesChanged;
            _serverRoot.LoadCycleReferenceCounter.Increment( this);

            _root.TimeModeChanged   += Root_TimeChanged;
            _root.ReplayTimeChanged += Root_TimeChanged;
        }

        void ServerRoot_LoadCycleEntitiesChanged( object sender, EntitiesChangedEventArgs<TruckLoadCycle> e)
        {
            // A Clear zeroes both figures and returns without recomputing from the data.
            if ( e.Action == EntitiesChangedAction.Clear)
            {
                Total   = 0;
                Waste   = 0;

                return;
            }

            // Only changes that include a cycle of this device start a recompute.
            if ( e.ChangedItems.Any( lc => lc.Device.Id == _device.Id))
            {
                Update();
            }
        }

        private void Update()
        {
            DateTime timeToUpdate = _timeService.UtcNow;

            if ( _root.TimeMode == TimeMode.Past)
            {
                timeToUpdate = _root.UtcReplayTime;
            }

            // Both sums restart from zero, and each += goes through a setter, so one notification
            // is raised for each cycle counted.
            Total = 0;
            Waste = 0;

            var devdata = _serverRoot.GetDeviceData(_device);

            // When the device type code is 4, cycles come from the device's LoaderLoadCycles
            // series, filtered to keys strictly before the chosen time, and must also be enabled.
            // Otherwise they come from the server root's TruckLoadCycles for this device whose end
            // time is strictly before that time.
            if ( _device.DeviceType != null && _device.DeviceType.Type == 4u)
            {
                foreach ( var kv in devdata.LoaderLoadCycles.Where( ts => ts.Key < timeToUpdate))
                {

                    // A cycle without tonnage or material adds nothing.
                    if (kv.Value.Tonnage.HasValue && kv.Value.Material != null && kv.Value.IsEnabled )
                    {
                        if ( kv.Value.Material.IsWaste)
                        {
                            // Waste is tonnage divided by material density, rounded by
                            // Convert.ToInt32 to the nearest integer with ties to even. So 30 at
                            // density 2 adds 15, and 5 at density 2 gives 2.5, which adds 2. A
                            // density of zero yields infinity, which Convert.ToInt32 rejects with
                            // an OverflowException.
                            double div = kv.Value.Tonnage.Value / kv.Value.Material.Density;
                            Waste += Convert.ToInt32( div);
                        }
                        else
                        {
                            // Non-waste tonnage is added as it is, but rounded per cycle, so two
                            // cycles of 10.4 add 20, not 21.
                            double mult = kv.Value.Tonnage.Value ;
                           Total += Convert.ToInt32( mult);
                        }
                    }
                }
            }
            else
            {
                foreach (var lc in _serverRoot.TruckLoadCycles.Where(lc => lc.Device.Id == _device.Id && lc.UtcEnd < timeToUpdate))
                {

                    if (lc.Tonnage.HasValue && lc.Material != null)
                    {
                        if (lc.Material.IsWaste)
                        {
                            double div = lc.Tonnage.Value / lc.Material.Density;
                            Waste += Convert.ToInt32(div);
                        }
                        else
                        {
                            double mult = lc.Tonnage.Value;
                            Total += Convert.ToInt32(mult);
                        }
                    }
                }
            }
        }

        public override void UnbindDevice()
        {
            // Releases the reference count taken in BindDevice.
            _serverRoot.LoadCycleReferenceCounter.Decrement( this);

            Total   = 0;

            _serverRoot.LoadCycleEntitiesChanged -= ServerRoot_LoadCycleEntitiesChanged;

            _root.TimeModeChanged   -= Root_TimeChanged;
            _root.ReplayTimeChanged -= Root_TimeChanged;
        }

        void Root_TimeChanged(object sender, System.EventArgs e)
        {
            Update();
        }

        public int Total
        {
            get { return _total; }
            set { _total = value; RaisePropertyChanged( "Total"); }
        }

        public int Waste
        {
            get { return _waste; }
            set { _waste = value; RaisePropertyChanged( "Waste"); }
        }
    }
}
