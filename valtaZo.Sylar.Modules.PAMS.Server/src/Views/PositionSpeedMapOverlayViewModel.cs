/*
 * Supplies the position speed overlay with the server's position history and with overlay settings
 * fetched for the map when the view loads. While loaded, it holds an entry in the position-history
 * reference counter. ViewUnloaded removes that entry, so the two calls must be paired.
 */
using Microsoft.Practices.Prism.Events;
using System.Collections.ObjectModel;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal class PositionSpeedMapOverlayViewModel : UnitsViewModel
    {
        private readonly IMapOverlaySettingsService _mapOverlaySettingsService;
        private readonly ServerRoot _serverRoot;
        private readonly IEventAggregator _eventAggregator;
        private PositionSpeedMapOverlaySettings _settings;

        public PositionSpeedMapOverlayViewModel(IEventAggregator eventAggregator, IMapOverlaySettingsService mapOverlaySettingsService, Infrastructure.Root root, ServerRoot serverRoot) : base(root)
        {
            _mapOverlaySettingsService = mapOverlaySettingsService;
            _serverRoot = serverRoot;
            _eventAggregator = eventAggregator;
        }

        public void ViewLoaded(Map context)
        {
            ViewLoaded();
            // Settings are fetched for the given map context and must be set before the view
            // subscribes to them or reads TargetSpeed.
            Settings = _mapOverlaySettingsService.GetSettings<PositionSpeedMapOverlaySettings>(context);
            RegisterEventHandlers();
            _serverRoot.PositionHistoryReferenceCounter.Increment(this);
            _eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this, "Position speed map overlay loaded", "PAMS.Server module", IssueLevel.Information, string.Empty));
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
            UnregisterEventHandlers();
            _serverRoot.PositionHistoryReferenceCounter.Decrement(this);
        }

        public ObservableCollection<GpsPosition> Positions
        {
            // Exposes the server root's PositionHistory collection directly; the view filters it
            // on each redraw.
            get { return _serverRoot.PositionHistory; }
        }

        public PositionSpeedMapOverlaySettings Settings
        {
            get
            {
                return _settings;
            }
            set
            {
                // Raises the change on every assignment, even when the same settings object is set
                // again.
                _settings = value;
                RaisePropertyChanged("Settings");
            }
        }

        private void RegisterEventHandlers()
        {
        }

        private void UnregisterEventHandlers()
        {
        }
    }
}
