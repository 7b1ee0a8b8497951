/*
 * Drives a loader's dig rate card, comparing the current production rate against an expected
 * target rate. The rates come from a ProductionRates object that the factory shares per device.
 * Live mode reads the latest rate, and replay reads the rate at the replay time. The target is
 * read from and written back to the per-device entry in DashboardSettings.
 * ExpectedValueChangedEvent keeps it in step with other views of the same loader. ViewLoaded
 * attaches the rates, subscriptions and settings, and ViewUnloaded detaches them.
 */
using System;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ObservableObjectExtensions;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using valtaZo.PAMS.DataAccess;
using System.ComponentModel;
using valtaZo.Sylar.Modules.PAMS.Server.Views.Dashboards;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
	public class DigRateSummaryViewModel : DeviceContextViewModel
	{
		private readonly ServerRoot _serverRoot;
		private readonly Root _root;
		private readonly IEventAggregator _eventAggregator;
		private readonly IProductionDataFactory _productionDataFactory;
		private DashboardSettings _settings;

		public DigRateSummaryViewModel(
			ServerRoot serverRoot,
			Root root,
			IEventAggregator eventAggregator,
			IProductionDataFactory productionDataFactory
		)
			: base(serverRoot)
		{
			_serverRoot = serverRoot;
			_root = root;
			_eventAggregator = eventAggregator;
			_productionDataFactory = productionDataFactory;

            // A placeholder with no device so ProdRate has an object before ViewLoaded. Nothing
            // subscribes to it, so its changes raise nothing.
            _productionRates = _productionDataFactory.GetDefaultProductionRates();

        }

        public override void ViewLoaded(ObservableObject<Object> context)
		{
			base.ViewLoaded(context);

			// Shares the factory's cached rates for this device. When the device is null the
			// factory returns null and the setter keeps the current rates.
			ProductionRates = _productionDataFactory.GetProductionRatesOrAddNew(this.Device);
			UpdateProdRate();

			_root.ReplayTimeChanged += Root_ReplayTimeChanged;
			_root.TimeModeChanged += Root_TimeModeChanged;

			_eventAggregator.GetEvent<ExpectedValueChangedEvent>().Subscribe(OnExpectedValueChanged);

			// Settings are taken from the server only the first time; later loads keep the same
			// object.
			if (Settings == null)
			{
				Settings = _serverRoot.DashboardSettings;
			}
			// Must run after Settings is assigned, since it reads the target from it.
			LoadLoaderSiteSettings();
		}

		public void ViewUnloaded()
		{
			base.ViewUnloaded();

			if (_productionRates != null)
			{
				_productionRates.PropertyChanged -= ProductionRates_PropertyChanged;				
			}

			_root.ReplayTimeChanged -= Root_ReplayTimeChanged;
			_root.TimeModeChanged -= Root_TimeModeChanged;

			_eventAggregator.GetEvent<ExpectedValueChangedEvent>().Unsubscribe(OnExpectedValueChanged);

			// Set to null so the next ViewLoaded hands the setter a different reference and it
			// subscribes again.
			_productionRates = null;
		}

		/// <summary>
		/// Accepts target changes published for this same device, so every view of one loader shows
		/// one target. The setter then saves the new target into Settings.
		/// </summary>
		private void OnExpectedValueChanged(ExpectedValueChangedEventArgs e)
		{
			if(IsSameDevice(e.Device))
			{
				if (e.NewRate != _expectedProductionRate)
				{
					ExpectedProdRate = e.NewRate;
				}
			}
		}

		/// <summary>
		/// False whenever either device is null.
		/// </summary>
		protected bool IsSameDevice(Device device)
		{
			return this.Device != null && device != null && device.Id == this.Device.Id;
		}


		private void ProductionRates_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			RaisePropertyChanged("ProdRate");
			RaisePropertyChanged("GoodProdRate");
		}

		private void Root_ReplayTimeChanged(object sender, EventArgs e)
		{
			UpdateProdRate();
		}

		private void Root_TimeModeChanged(object sender, EventArgs e)
		{
			UpdateProdRate();
		}

		private void LoadLoaderSiteSettings()
		{
			if (Settings == null)
				return;

			// Only an existing entry sets the target; without one the current ExpectedProdRate
			// stays. Passing the loaded value through the setter finds the entry already equal, so
			// Settings is not marked dirty.
			if (Settings.Entries.Count > 0)
			{
				if (this.Device != null)
				{
					var entry = Settings.GetEntry(this.Device.Id);
					if (entry != null)
					{
						ExpectedProdRate = entry.TargetRate;
					}
				}
			}
		}

        private ProductionRates _productionRates;

        public ProductionRates ProductionRates
        {
            get { return _productionRates; }
            set
            {
                // Null is ignored, and the same object is never subscribed twice.
                if (value != null)
                {
                    if (value != _productionRates)
                    {
                        _productionRates = value;
                        _productionRates.PropertyChanged += ProductionRates_PropertyChanged;
                    }
                }
            }
        }

        public double ProdRate
        {
            get { return GetProductionRate(); }
        }

        private double GetProductionRate()
        {
            // Without rates the card shows 0.
            if (this.ProductionRates == null)
                return 0;

            // Live mode reads the latest rate; any other mode reads the rate at the replay time.
            if (_root.TimeMode == TimeMode.Present)
            {
                return _productionRates.GetLastProductionRate();
            }
            else
            {
                return _productionRates.GetProdRateAtTime(_root.UtcReplayTime);
            }
        }

        public bool GoodProdRate
        {
            // Strictly greater: a rate equal to the target, such as 1200 against 1200, is not
            // good.
            get { return ProdRate > ExpectedProdRate; }
        }

        private double _expectedProductionRate;
        public double ExpectedProdRate
        {
            get { return _expectedProductionRate; }
            set
            {
                // A changed target is written into this device's settings entry, which is created
                // if missing. Settings.IsDirty is set only when the stored value actually differs.
                if (_expectedProductionRate != value)
                {
                    _expectedProductionRate = value;

                    if (Settings != null)
                    {
                        if (this.Device != null)
                        {
                            var entry = Settings.GetEntryOrAddNew(this.Device.Id);
                            if (entry.TargetRate != value)
                            {
                                entry.TargetRate = value;
                                Settings.IsDirty = true;
                            }
                        }
                    }

                    RaisePropertyChanged("ExpectedProdRate");
                    RaisePropertyChanged("GoodProdRate");
                }
            }
        }

        /// <summary>
        /// Recomputes the rates, then raises ProdRate and GoodProdRate so the card re-reads them;
        /// called on load and on replay time or time mode changes.
        /// </summary>
        private void UpdateProdRate()
        {
            if (_productionRates != null)
            {
                _productionRates.UpdateProdRates();
            }
            RaisePropertyChanged("ProdRate");
            RaisePropertyChanged("GoodProdRate");
        }

        private void ClearProdRates()
        {
            if (_productionRates != null)
            {
                _productionRates.ClearProdRates();
            }
        }

        public DashboardSettings Settings
        {
            get { return _settings; }
            private set
            {
                if (value != _settings)
                {
                    _settings = value;
                    RaisePropertyChanged("Settings");
                }
            }
        }
    }
}
