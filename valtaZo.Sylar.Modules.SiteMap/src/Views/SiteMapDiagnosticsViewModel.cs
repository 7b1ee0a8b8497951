/*
 * Shows the layer service's live map layer collection and publishes an ActivateEvent carrying a
 * layer chosen by the caller. The layer service is kept in a static field. Every instance
 * therefore reads the layers of the service given to the most recently constructed instance.
 */
namespace valtaZo.Sylar.Modules.SiteMap.Views
{
    using System.Collections.ObjectModel;

    using Microsoft.Practices.Prism.Events;

    using valtaZo.Sylar.Infrastructure;
    using valtaZo.Sylar.SiteMap.Infrastructure;

    public class SiteMapDiagnosticsViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        private static ILayerService _layerService;

        public SiteMapDiagnosticsViewModel(IEventAggregator eventAggregator, ILayerService layerService)
        {
            _eventAggregator = eventAggregator;
            _layerService = layerService;
        }

        public ObservableCollection<MapLayerInfo> MapLayers
        {
            get { return _layerService.MapLayers; }
        }

        public void ActivateMapLayer(MapLayerInfo mapLayer)
        {
            _eventAggregator.GetEvent<ActivateEvent>().Publish(new ActivateEventArgs { Sender = this, Entity = mapLayer });
        }
    }
}
