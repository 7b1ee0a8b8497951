/*
 * View model behind the latency overlay view. On load it keeps the map, fetches that map's latency
 * overlay settings and takes a reference on the server's position history reference counter. On
 * unload it releases that reference. Positions is the server's shared position history collection
 * itself, which the view draws from.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	using System.Collections.ObjectModel;
	using valtaZo.Sylar.Common;
	using valtaZo.Sylar.Infrastructure;
	using Microsoft.Practices.Prism.Events;

	internal class PositionHistoryLatencyMapOverlayViewModel: UnitsViewModel
	{
		private readonly IEventAggregator _eventAggregator;
		private IMapOverlaySettingsService _mapOverlaySettingsService;
		private readonly Root _root;
		private PositionHistoryLatencyMapOverlaySettings _settings;
		private Map _map;

		public PositionHistoryLatencyMapOverlayViewModel(IEventAggregator eventAggregator, IMapOverlaySettingsService mapOverlaySettingsService, Root root) : base(root)
		{
			_eventAggregator = eventAggregator;
			_mapOverlaySettingsService = mapOverlaySettingsService;
			_root = root;
		}

		private void RegisterEventHandlers()
		{
		}

		private void UnregisterEventHandlers()
		{
		}

		public void ViewLoaded(Map context)
		{
			base.ViewLoaded();
			_map = context;
			// Settings is replaced before the view subscribes to its PropertyChanged, so the view
			// must call ViewLoaded first.
			Settings = _mapOverlaySettingsService.GetSettings<PositionHistoryLatencyMapOverlaySettings>(context);
			RegisterEventHandlers();
			// The Increment in ViewLoaded and the Decrement in ViewUnloaded must stay paired with
			// this instance as the key.
			ServerRoot.Instance.PositionHistoryReferenceCounter.Increment(this);
		}

		public override void ViewUnloaded()
		{
			base.ViewUnloaded();
			UnregisterEventHandlers();
			ServerRoot.Instance.PositionHistoryReferenceCounter.Decrement(this);
		}

		/// <summary>
		/// A new collection is not created. The getter returns the server's live history, so the
		/// view sees the same changing collection.
		/// </summary>
		public ObservableCollection<GpsPosition> Positions
		{
			get
			{
				return ServerRoot.Instance.PositionHistory;
			}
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
