/*
 * View model for a loader's average load rate chart. ViewLoaded must run first: it fetches or
 * creates the device's ProductionRates, takes a reference on the server's load-cycle subscription,
 * sets the axis range, subscribes to load-cycle, site-setting, active-site and expected-rate
 * events, and builds the target markers. ViewUnloaded undoes each of these steps and drops the
 * rates, so later handlers return early while _productionRates is null. The expected rate is drawn
 * as two green markers at the timeline's start and end, which form a flat target line; the axis
 * maximum follows the rates' MaxValue.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Infrastructure;
using System.ComponentModel;
using System.Windows.Media;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
	public class AverageLoadLineViewModel : ProductionDashboardChartViewModelBase
    {
        private readonly ServerRoot _serverRoot;
        private readonly Root _root;
        private readonly IProductionDataFactory _productionDataFactory;
        private double _expectedProdRate;
        private ProductionRates _productionRates;


        /// <summary>
        /// This is always the same collection instance: CreateMarkers clears and refills it, so
        /// bindings never need a new reference.
        /// </summary>
        private ObservableCollection<ChartMarkerViewModel> _greenMarkers = new ObservableCollection<ChartMarkerViewModel>();

        /// <summary>
        /// Initializes a new instance of the AverageLoadLineViewModel class.
        /// </summary>
        public AverageLoadLineViewModel(ServerRoot serverRoot, Root root, IEventAggregator eventAggregator, IProductionDataFactory productionDataFactory)
            : base(serverRoot, eventAggregator)
        {
            _serverRoot = serverRoot;
            _root = root;
            _productionDataFactory = productionDataFactory;
           
            // Default axis range, kept until the production rates supply a positive maximum.
            SetMinMaxValue(0.0f, 2000.0f);
        }

        public void ViewLoaded(Device device, ObservableObject<object> timelineStateContext)
        {
            // The factory lookup below reads this.Device rather than the device argument.
            base.ViewLoaded(device, timelineStateContext);

            //Get the production rates for this device
            _productionRates = _productionDataFactory.GetProductionRatesOrAddNew(this.Device);

            //Make sure we are subscribed to get loadcycles
            _serverRoot.LoadCycleReferenceCounter.Increment(this);

            //Update Production Rates
            UpdateProdRates();

            //Subscribe to updates
            _serverRoot.LoadCycleEntitiesChanged += ServerRoot_LoadCycleEntitiesChanged;
            _serverRoot.SiteSettingsChanged += ServerRoot_SiteSettingsChanged;
            _root.ActiveSite.PropertyChanged += ActiveSite_PropertyChanged;
            _eventAggregator.GetEvent<ExpectedValueChangedEvent>().Subscribe(ExpectedProdRateChangesEventHandler);

            // Draws the target line at _expectedProdRate, which stays zero until an
            // ExpectedValueChangedEvent arrives for this device.
            CreateMarkers();
        }

        /// <summary>
        /// A change of rate unit or of production unit converts the maximum before it is
        /// reapplied.
        /// </summary>
        void ActiveSite_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            //We need to recalculate the Maxvalue of the Chart if the unit of production changes
            if(e.PropertyName == "UnitOfMassRate" || e.PropertyName == "UnitOfVolumetricRate")
                ConvertMaxValue();

            if(e.PropertyName == "UnitOfProduction")
                ConvertMaxValue();

        }

        /// <summary>
        /// Refreshes the rates, then converts MaxValue from MetricTonsPerHour (mass) or
        /// BankCubicMetersPerHour (volume) into the site's chosen rate unit and applies it as the
        /// axis maximum. If MaxValue is zero or less, the axis is left unchanged.
        /// </summary>
        void ConvertMaxValue()
        {
            if(_productionRates != null)
            {
                //Always get the svalue based on new client selection of unit of rate
                _productionRates.UpdateProdRates();
            }

            if (_productionRates != null && _productionRates.MaxValue > 0)
            {var maxValue= _root.ActiveSite.UnitOfProduction.Id == UnitOfProductionInfo.Mass.Id ?
                               UnitOfMassRateInfo.Convert<UnitOfMassRateInfo>(_productionRates.MaxValue, UnitOfMassRateInfo.MetricTonsPerHour, _root.ActiveSite.UnitOfMassRate) :
                               UnitOfVolumetricRateInfo.Convert<UnitOfVolumetricRateInfo>(_productionRates.MaxValue, UnitOfVolumetricRateInfo.BankCubicMetersPerHour, _root.ActiveSite.UnitOfVolumetricRate);

                SetMinMaxValue(MinValue, maxValue);}
        

        }


        // <summary>
        // Updates the Axis maximum value for when the prod rates are updated
        // </summary>
        void UpdateMinMaxValue()
        {
            // Only a positive maximum is applied, and only then is HasData set; otherwise both the
            // axis range and HasData keep their previous values.
            if (_productionRates != null)
                if (_productionRates.MaxValue > 0.0)  //anything else will crash
                {
                    HasData = true;
                    SetMinMaxValue(MinValue, _productionRates.MaxValue);
                }
        }

        /// <summary>
        /// Called by the view when it unloads
        /// </summary>
        public override void ViewUnloaded()
        {
            // Reverses ViewLoaded step by step; each Decrement and unsubscribe must match its
            // counterpart there, or the handlers would keep firing after the view is gone.
            base.ViewUnloaded();

            //Decrement loadcycle counter
            _serverRoot.LoadCycleReferenceCounter.Decrement(this);

            //Unsubscribe from events
            _serverRoot.LoadCycleEntitiesChanged -= ServerRoot_LoadCycleEntitiesChanged;
            _serverRoot.SiteSettingsChanged -= ServerRoot_SiteSettingsChanged;
            _root.ActiveSite.PropertyChanged -= ActiveSite_PropertyChanged;
            _eventAggregator.GetEvent<ExpectedValueChangedEvent>().Unsubscribe(ExpectedProdRateChangesEventHandler);

            //Remove the ProdRate instance
            _productionRates = null;
        }

        /// <summary>
        /// Called by serverroot when  loadcycles updates, 
        /// </summary>
        void ServerRoot_LoadCycleEntitiesChanged(object sender, EntitiesChangedEventArgs<TruckLoadCycle> e)
        {
            // Only Modify and Remove actions lead to an update here; other actions are ignored by
            // this handler.
            if (e.Action == EntitiesChangedAction.Update ||
                e.Action == EntitiesChangedAction.Remove)
            {
                //If a modified or removed cycle was for this device, update the prodrates
                if (e.ChangedItems.Any(r => IsSameDevice(r.Loader)))
                    UpdateProdRates();
            }
        }

        /// <summary>
        /// Called  when expected prod rate changes in settings
        /// </summary>
        void ExpectedProdRateChangesEventHandler(ExpectedValueChangedEventArgs e)
        {
            // Events for other devices, or with an unchanged rate, are ignored. Example: a NewRate
            // of 1500 for this device while 1200 is stored rebuilds both markers at 1500.
            if (IsSameDevice(e.Device) && e.NewRate != _expectedProdRate)
            {
                _expectedProdRate = e.NewRate;
                CreateMarkers();
            }
        }


        /// <summary>
        /// Called by serverroot when the site settings change.
        /// Recreates the markers.
        /// </summary>
        /// <param name="sender">The object that issued the event.</param>
        /// <param name="e">Not used.</param>
        void ServerRoot_SiteSettingsChanged(object sender, EventArgs e)
        {
            CreateMarkers();
        }

        /// <summary>
        /// Both markers share one value and differ only in time, so with a rate of 1500 the view
        /// gets points at (start, 1500) and (end, 1500): a horizontal green line across the whole
        /// timeline.
        /// </summary>
        void CreateMarkers()
        {
            _greenMarkers.Clear();
            _greenMarkers.Add(new ChartMarkerViewModel { UtcTime = this.TimelineState.UtcStartTime, Value = _expectedProdRate, 
                Color = Brushes.Green.Color });
            _greenMarkers.Add(new ChartMarkerViewModel { UtcTime = this.TimelineState.UtcEndTime, Value = _expectedProdRate,
                Color = Brushes.Green.Color  });
        }

        /// <summary>
        /// Converts the stored expected rate from the production unit's base rate unit into the
        /// site's rate measurement unit.
        /// </summary>
        double ConvertedExpectedRate()
        {
            return UnitOfMeasureInfoBase.Convert<UnitOfMeasureInfoBase>(_expectedProdRate, _root.ActiveSite.UnitOfProduction.BaseRateUnit, _root.ActiveSite.UnitOfProductionRateMeasurement);
        }

        /// <summary>
        /// The axis is adjusted first, so when the view rebinds ProductionRates it already sees the
        /// new range.
        /// </summary>
        void UpdateProdRates()
        {
            UpdateMinMaxValue();
            //Update the UI
            RaisePropertyChanged("ProductionRates");
        }

        /// <summary>
        /// Does nothing after unload, once the rates have been dropped.
        /// </summary>
        void ClearProdRates()
        {
            if (_productionRates == null)
                return;

            _productionRates.ClearProdRates();

            //Update the UI
            RaisePropertyChanged("ProductionRates");
        }


        /// <summary>
        /// Gets the ProductionRates for this device
        /// </summary>
        public ProductionRates ProductionRates
        { get { return _productionRates; } }

        /// <summary>
        /// Returns the GreenMarkers
        /// </summary>
        public ObservableCollection<ChartMarkerViewModel> GreenMarkers
        {
            get { return _greenMarkers; }
        }

        /// <summary>
        /// Maps a pointer height to a chart value, with the top of the area at MaxValue and the
        /// bottom at zero. Example: MaxValue 2000, height 200 and mouseY 50 give 2000 × 150 / 200 =
        /// 1500.
        /// </summary>
        internal void CalculateValueAtMousePosition(double ActualHeight, double mouseY)
        {
            ValueAtMousePosition = MaxValue * (ActualHeight - mouseY) / ActualHeight;
        }

        /// <summary>
        /// Skipped entirely after unload; otherwise it reloads the rates and rebuilds the markers
        /// before the base refresh runs.
        /// </summary>
        protected override void Refresh()
        {
            if (_productionRates == null)
                return;

            _productionRates.Refresh();

            CreateMarkers();

            base.Refresh();
        }
    }
}
