/*
 * View model for the event heat map overlay, built on UnitsViewModel. On load it stores the map,
 * fetches that map's settings and increments the server's events reference count with itself as
 * the key, and on unload it runs the base handling and decrements the count. Events returns the
 * server's collection itself, so the overlay draws the shared events.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Properties;


namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	internal class EventHeatMapOverlayViewModel: UnitsViewModel
	{
		public EventHeatMapOverlayViewModel(
			IEventAggregator eventAggregator,
			IMapOverlaySettingsService mapOverlaySettingsService,
			Root root,
			ServerRoot serverRoot ): base(root)
		{
			_eventAggregator= eventAggregator;
			_mapOverlaySettingsService= mapOverlaySettingsService;
			_root= root;
			_serverRoot= serverRoot;
		}

		private void RegisterEventHandlers()
		{
		}

		private void UnregisterEventHandlers()
		{
		}

		public void ViewLoaded( Map context )
		{
			base.ViewLoaded();

			_map= context;
			Settings= _mapOverlaySettingsService.GetSettings<EventHeatMapOverlaySettings>(context);

			RegisterEventHandlers();

			// This must stay paired with the Decrement in ViewUnloaded.
			_serverRoot.EventsReferenceCounter.Increment(this);
		}

		public override void ViewUnloaded()
		{
			base.ViewUnloaded();
			UnregisterEventHandlers();
			_serverRoot.EventsReferenceCounter.Decrement(this);
		}

		public ObservableCollection<Event> Events
		{
			// The server's collection is returned directly rather than copied.
			get { return _serverRoot.Events; }
		}

		public EventHeatMapOverlaySettings Settings
		{
			get { return _settings; }
			set
			{
				// Every assignment raises the change, so the view re-reads Settings.
				_settings= value;
				RaisePropertyChanged("Settings");
			}
		}

		private readonly IEventAggregator _eventAggregator;
		private IMapOverlaySettingsService _mapOverlaySettingsService;
		private readonly Root _root;
		private readonly ServerRoot _serverRoot;
		private EventHeatMapOverlaySettings _settings;
		private Map _map;
	}
}
