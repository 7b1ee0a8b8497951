using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Properties;

namespace valtaZo.Sylar
{
    /// <summary>
    /// Puts the main map back into the spatial reference system it was saved in (its view state is in that system).
    /// </summary>
    internal class RootController
    {
        private readonly Root _root;
        private readonly ICoordinateTransformService _coordinateTransformService;

        public RootController(Root root, ICoordinateTransformService coordinateTransformService)
        {
            _root = root;
            _coordinateTransformService = coordinateTransformService;
        }

        public void Start()
        {
            if (_root.MainMap.Srs == null && Settings.Default.MainMapSrid > 0)
                _root.MainMap.Srs = _coordinateTransformService.GetSpatialReferenceSystem(Settings.Default.MainMapSrid);
        }
    }
}
