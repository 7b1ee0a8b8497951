/*
 * Exposes the EventHeatMapOverlaySettings that belong to one map for binding; they are fetched
 * from the settings service on load, and unload does nothing.
 */
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Infrastructure;


namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	internal class EventHeatMapOverlaySettingsViewModel: NotificationObject
	{
		public EventHeatMapOverlaySettingsViewModel( IMapOverlaySettingsService mapOverlaySettingsService )
		{
			_mapOverlaySettingsService= mapOverlaySettingsService;
		}

		public void ViewLoaded( Map context )
		{
			Settings= _mapOverlaySettingsService.GetSettings<EventHeatMapOverlaySettings>(context);
		}

		public void ViewUnloaded()
		{
		}

		public EventHeatMapOverlaySettings Settings
		{
			get { return _settings; }
			set
			{
				// The change is raised on every assignment, even when the same instance is
				// assigned again.
				_settings= value;
				RaisePropertyChanged("Settings");
			}
		}

		private IMapOverlaySettingsService _mapOverlaySettingsService;
		private EventHeatMapOverlaySettings _settings;
	}
}
