using System;
using System.Windows;
using System.Windows.Media;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.SiteMap.Infrastructure
{
    /// <summary>
    /// What the layer presenters share: they follow their map's view state, yaw and SRS while their view is
    /// loaded, and place the layer's bounding box on the map view.
    /// </summary>
    public abstract class MapLayerPresenterBase : ILayerPresenter
    {
        private readonly ICoordinateTransformService _coordinateTransformService;

        protected MapLayerPresenterBase(object view, ICoordinateTransformService coordinateTransformService)
        {
            View = view;
            _coordinateTransformService = coordinateTransformService;
        }

        public object View { get; }

        public abstract string LayerDataFormat { get; }

        public MapLayerInfo Info { get; protected set; }

        protected Map Map { get; private set; }

        protected bool IsViewLoaded { get; private set; }

        public abstract void SetLayerSettings(MapLayerInfo info);

        public abstract void Update();

        public void SetMap(Map map)
        {
            UnregisterEventHandlers();
            Map = map;
            RegisterEventHandlers();
            Update();
        }

        public void ViewLoaded()
        {
            IsViewLoaded = true;
            RegisterEventHandlers();
            Update();
        }

        public virtual void ViewUnloaded()
        {
            UnregisterEventHandlers();
            IsViewLoaded = false;
        }

        private void RegisterEventHandlers()
        {
            if (Map == null || !IsViewLoaded)
                return;
            Map.ViewState.PropertyChanged += Map_Changed;
            Map.YawChanged += Map_Changed;
            Map.SrsChanged += Map_Changed;
        }

        private void UnregisterEventHandlers()
        {
            if (Map == null || !IsViewLoaded)
                return;
            Map.ViewState.PropertyChanged -= Map_Changed;
            Map.YawChanged -= Map_Changed;
            Map.SrsChanged -= Map_Changed;
        }

        private void Map_Changed(object sender, EventArgs e)
        {
            Update();
        }

        /// <summary>
        /// Maps a width × height grid laid over the layer's bounding box onto the view, from where the layer's
        /// corners fall on it (so the grid turns with the map's yaw).
        /// </summary>
        protected Matrix LayerToView(double width, double height)
        {
            var srs = _coordinateTransformService.GetSpatialReferenceSystem(Info.Srid);
            var box = Info.BoundingBox;
            var a = ToView(box.UpperLeft, srs);
            var b = ToView(new Point(box.LowerRight.X, box.UpperLeft.Y), srs);
            var d = ToView(new Point(box.UpperLeft.X, box.LowerRight.Y), srs);
            return new Matrix((b.X - a.X) / width, (b.Y - a.Y) / width, (d.X - a.X) / height, (d.Y - a.Y) / height, a.X, a.Y);
        }

        private Point ToView(Point location, SpatialReferenceSystemInfo srs)
        {
            return Map.GetViewPosition(_coordinateTransformService.Convert(location, srs, Map.Srs));
        }
    }
}
