/*
 * Edits a site's general controller settings. When the view loads, the settings are loaded or
 * created through the sites service, and this model subscribes to change events on the settings
 * and on their bounding box. A dirty flag decides whether OK saves anything. The model also gives
 * lists of spatial reference systems and unit choices for selection. A command copies the main
 * map's extent, converted into the selected grid, into the settings.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace valtaZo.Sylar.Views
{
	internal class GeneralSiteSettingsViewModel : SiteSettingsViewModelBase
	{
		#region private fields

		/// <summary>
		/// Used only to reach the main map when its bounding box is copied.
		/// </summary>
		private readonly Root _root;
		private ISitesService _sitesService;
		private ICoordinateTransformService _coordinateTransformService;
		private SiteControllerSettings _settings;
		/// <summary>
		/// Dirty flag that lets OK save. The change handlers and the Settings setter set it, and
		/// load and unload clear it.
		/// </summary>
		private bool _valuesChanged;

		/// <summary>
		/// Also serves as the storage name: typeof(SiteController).Name gives "SiteController", so
		/// every site's general settings are saved under that name.
		/// </summary>
		private static string _settingsFileName = typeof( SiteController ).Name;

        #endregion

        #region Public Constructors

        public GeneralSiteSettingsViewModel(Root root, IGeneralSiteSettingsView view, ISitesService sitesService, ICoordinateTransformService coordinateTransformService)
			: base("General")
		{
			_root=root;
			this.View = view;
			this._sitesService = sitesService;
			this._coordinateTransformService=coordinateTransformService;
			// Links the view back to this model.
			this.View.Model = this;

            CopyMainMapBoundingBoxCommand = new DelegateCommand(ExecuteCopyMainMapBoundingBox);
		}

        #endregion

        #region Protected Methods

        protected override void ExecuteSettingsOk( object dummy )
		{
			// Saves the whole Settings object, and only if something changed since it was loaded.
			if ( _valuesChanged ) {
				try {
					_sitesService.Save( SiteName, _settingsFileName, Settings );
				}
				catch ( System.UnauthorizedAccessException )
				{
					// Only an authorization failure is caught and reported. Any other exception
					// from Save propagates.
					MessageBox.Show( "You are not authorized to change general settings for site '" + SiteName+ "'." , "iControl Error" );
				}
			}
		}

        protected override void ExecuteSettingsCancel( object dummy )
		{
		}

        #endregion

        #region Public Methods

		public override void ViewLoaded(System.Windows.DependencyObject view)
		{
			base.ViewLoaded( view );

			// Loads only while no settings object is held. Later loads keep the one already in
			// memory.
			if ( Settings==null )
			{
				Settings=_sitesService.LoadOrNew<SiteControllerSettings>( SiteName, _settingsFileName );
				Settings.PropertyChanged+=Settings_PropertyChanged;
                Settings.BoundingBox.PropertyChanged += Settings_BoundingBox_PropertyChanged;
	            // The Settings setter above marked the model dirty, so the flag is cleared here to
	            // stop freshly loaded values from being saved back unedited.
	            _valuesChanged=false;
			}
		}

		public override void ViewUnloaded()
		{
			base.ViewUnloaded();

			if ( Settings!=null )
			{
				// Detaches both handlers so that events from the settings object no longer reach
				// this model.
				Settings.PropertyChanged-=Settings_PropertyChanged;
                Settings.BoundingBox.PropertyChanged -= Settings_BoundingBox_PropertyChanged;
	            _valuesChanged=false;
			}
		}

        #endregion

        #region Public Properties

        public IGeneralSiteSettingsView View { get; set; }

        #endregion

        #region Private Methods

        private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
	        _valuesChanged=true;
        }

        private void Settings_BoundingBox_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _valuesChanged = true;
            // Bounding box edits also refresh whether OK can run. Other settings edits only set
            // the dirty flag.
            SettingsOkCommand.RaiseCanExecuteChanged();
		}

        #endregion

        #region Public Properties

        public SiteControllerSettings Settings
        {
            get { return _settings; }
            set
            {
                _settings = value;
                RaisePropertyChanged("Settings");
				_valuesChanged=true;
            }
        }

		public List<SpatialReferenceSystemInfo> SpatialReferenceSystems
		{
			get
			{
				// Queries the service and sorts by BaseName on every read, returning a new list
				// each time.
				return _coordinateTransformService.GetSpatialReferenceSystems()
					.OrderBy( srs => srs.BaseName )
					.ToList();
			}
		}

		public IReadOnlyCollection<UnitOfMassInfo> UnitsOfMass
		{
			get { return UnitOfMassInfo.GetUnits(); }
		}

		public IReadOnlyCollection<UnitOfMassRateInfo> UnitsOfMassRate
		{
			get { return UnitOfMassRateInfo.GetUnits(); }
		}

		public IReadOnlyCollection<UnitOfVolumeInfo> UnitsOfVolume
		{
			get { return UnitOfVolumeInfo.GetUnits(); }
		}

		public IReadOnlyCollection<UnitOfVolumetricRateInfo> UnitsOfVolumetricRate
		{
			get { return UnitOfVolumetricRateInfo.GetUnits(); }
		}

		public IReadOnlyCollection<UnitOfDensityInfo> UnitsOfDensity
		{
			get { return UnitOfDensityInfo.GetUnits(); }
		}

		public IReadOnlyCollection<UnitOfPressureInfo> UnitsOfPressure
		{
			get { return UnitOfPressureInfo.GetUnits(); }
		}

		public IReadOnlyCollection<UnitOfSpeedInfo> UnitsOfSpeed
		{
			get { return UnitOfSpeedInfo.GetUnits(); }
		}

		public IReadOnlyCollection<UnitOfTemperatureInfo> UnitsOfTemperature
		{
			get { return UnitOfTemperatureInfo.GetUnits(); }
		}

		public IReadOnlyCollection<UnitOfProductionInfo> UnitsOfProduction
		{
			get { return UnitOfProductionInfo.GetUnits(); }
		}
        
        public DelegateCommand CopyMainMapBoundingBoxCommand { get; }

        #endregion

        #region Private Methods

        private void ExecuteCopyMainMapBoundingBox()
        {
            // Settings.Srid selects the target grid. If it resolves to null, no grid is chosen and
            // the user is warned instead.
            SpatialReferenceSystemInfo mapGrid = _coordinateTransformService.GetSpatialReferenceSystem(Settings.Srid);
            if (mapGrid != null)
            {
                BoundingBox boundingBox = _root.MainMap.GetBoundingBox();

                // Reprojects the main map's current extent from the map's own reference system
                // into the selected grid before it is stored in the settings.
                BoundingBox utmBoundingBox = _coordinateTransformService.Convert(boundingBox, _root.MainMap.Srs, mapGrid);

                Settings.BoundingBox = utmBoundingBox;
            }
            else
            {
                MessageBox.Show("Please select a map grid", "iControl Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        #endregion
    }
}
