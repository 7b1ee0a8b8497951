/*
 * A contract for layer presenters that take layer info and a map and expose a view, a data format
 * and the info.
 */
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.SiteMap.Infrastructure
{
    public interface ILayerPresenter
    {
        void SetLayerSettings(MapLayerInfo info);
        void SetMap(Map map);

        object View { get; }
        string LayerDataFormat { get; }
        MapLayerInfo Info { get; }
    }
}
