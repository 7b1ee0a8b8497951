/*
 * View model for the 3D overlay. It keeps the Map handed over when the view loads, exposes the
 * master-data devices and fixed objects the view subscribes to, and passes through the coordinate
 * service that places fixed objects.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using System.Collections.ObjectModel;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views.MapOverlays.SpatialModel
{
    /// <summary>
    /// The ViewModel for the SpatialModel MapOverlay.
    /// </summary>
    public class SpatialModelMapOverlayViewModel : UnitsViewModel
    {
        private ICoordinateTransformService _coordinateTransformService;
        private Map _map;

        public SpatialModelMapOverlayViewModel(ICoordinateTransformService coordinateTransformService, Root root)
            : base(root)
        {
            _coordinateTransformService = coordinateTransformService;
        }

        public void ViewLoaded(Map map)
        {
            base.ViewLoaded();

            Map = map;
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
        }

        public Map Map
        {
            get { return _map; }
            // The comparison is by reference, so PropertyChanged fires only when a different Map
            // instance is set.
            set { if (value != _map) { _map = value; RaisePropertyChanged("Map"); } }
        }

        /// <summary>
        /// These are read from ServerRoot.Instance on each access, so the view subscribes to the
        /// live master-data collections themselves.
        /// </summary>
        public ObservableCollection<FixedObject> FixedObjects { get { return ServerRoot.Instance.MasterData.FixedObjects; } }
        public ObservableCollection<Device> Devices { get { return ServerRoot.Instance.MasterData.Devices; } }

        public ICoordinateTransformService CoordinateTransformService { get { return _coordinateTransformService; } }
    }
}
