/*
 * Holds the PositionSpeedMapOverlaySettings for one map, fetched from the settings service on
 * load, and also exposes a MaxSpeed limit for binding.
 */
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Properties;


namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	internal class PositionSpeedMapOverlaySettingsViewModel: NotificationObject
	{
		public PositionSpeedMapOverlaySettingsViewModel( IMapOverlaySettingsService mapOverlaySettingsService )
		{
			_mapOverlaySettingsService= mapOverlaySettingsService;
		}

		public void ViewLoaded( Map context )
		{
			Settings= _mapOverlaySettingsService.GetSettings<PositionSpeedMapOverlaySettings>(context);
		}

		public void ViewUnloaded()
		{
		}

		public PositionSpeedMapOverlaySettings Settings
		{
			get { return _settings; }
			set
			{
				_settings= value;
				RaisePropertyChanged("Settings");
			}
		}

		public double MaxSpeed
		{
			// MaxSpeed is read from the application settings on each get, not from the per-map
			// Settings.
			get { return Properties.Settings.Default.PositionSpeedMapOverlayMaxSpeed; }
		}

		private IMapOverlaySettingsService _mapOverlaySettingsService;
		private PositionSpeedMapOverlaySettings _settings;
	}
}
