/*
 * View model for the latency overlay settings panel. It fetches the settings object tied to a
 * given map from the map overlay settings service and exposes it for binding, with a change
 * notification when it is replaced.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	using valtaZo.Sylar.Infrastructure;
	using Microsoft.Practices.Prism.ViewModel;

	internal class PositionHistoryLatencyMapOverlaySettingsViewModel : NotificationObject
	{
		private IMapOverlaySettingsService _mapOverlaySettingsService;
		private PositionHistoryLatencyMapOverlaySettings _settings;

		public PositionHistoryLatencyMapOverlaySettingsViewModel(IMapOverlaySettingsService mapOverlaySettingsService)
		{
			_mapOverlaySettingsService = mapOverlaySettingsService;
		}

		public void ViewLoaded(Map context)
		{
			// The settings come from the service per map, so this panel edits the settings for
			// that map.
			Settings = _mapOverlaySettingsService.GetSettings<PositionHistoryLatencyMapOverlaySettings>(context);
		}

		public void ViewUnloaded()
		{
		}

		public PositionHistoryLatencyMapOverlaySettings Settings
		{
			get
			{
				return _settings;
			}
			set
			{
				_settings = value;
				RaisePropertyChanged("Settings");
			}
		}
	}
}
