using System.Collections.ObjectModel;
using valtaZo.Sylar.SiteMap.Infrastructure;

namespace valtaZo.Sylar.Modules.SiteMap
{
    /// <summary>
    /// The map layers found in the maps folder, kept in step with it.
    /// </summary>
    public interface ILayerService
    {
        ObservableCollection<MapLayerInfo> MapLayers { get; }

        string MapsFolder { get; set; }
    }
}
