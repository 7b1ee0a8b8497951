using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.SiteMap.Infrastructure;

namespace valtaZo.Sylar.Modules.SiteMap.BitmapPyramid.Views
{
    /// <summary>
    /// Presents a "bitmap-tile-pyramid" layer: asks the tile service for the tiles that cover the map view at its
    /// ground resolution whenever the map moves, and draws them over the layer's bounding box.
    /// </summary>
    public class BitmapLayerPresenter : ILayerPresenter
    {
        private readonly IBitmapLayerView _view;
        private readonly IMapTileService _tileService;
        private readonly ICoordinateTransformService _coordinateTransformService;
        private IList<KeyValuePair<Rect, ImageSource>> _tiles = new KeyValuePair<Rect, ImageSource>[0];
        private Map _map;
        private object _taskId;
        private bool _viewLoaded;

        public BitmapLayerPresenter(IBitmapLayerView view, IMapTileService tileService, ICoordinateTransformService coordinateTransformService)
        {
            _view = view;
            _tileService = tileService;
            _coordinateTransformService = coordinateTransformService;
            _view.Presenter = this;
            _tileService.GetTilesCompleted += TileService_GetTilesCompleted;
        }

        public object View => _view;

        public string LayerDataFormat => "bitmap-tile-pyramid";

        public MapLayerInfo Info { get; private set; }

        public void SetLayerSettings(MapLayerInfo info)
        {
            Info = info;
            _tileService.BoundingBox = info.BoundingBox;
            _tileService.Folder = info.Folder;
            Update();
        }

        public void SetMap(Map map)
        {
            UnregisterEventHandlers();
            _map = map;
            RegisterEventHandlers();
            Update();
        }

        public void ViewLoaded()
        {
            _viewLoaded = true;
            RegisterEventHandlers();
            Update();
        }

        public void ViewUnloaded()
        {
            UnregisterEventHandlers();
            _viewLoaded = false;
            if (_taskId != null)
                _tileService.CancelAsync(_taskId);
            _taskId = null;
        }

        private void RegisterEventHandlers()
        {
            if (_map == null || !_viewLoaded)
                return;
            _map.ViewState.PropertyChanged += Map_Changed;
            _map.YawChanged += Map_Changed;
            _map.SrsChanged += Map_Changed;
        }

        private void UnregisterEventHandlers()
        {
            if (_map == null || !_viewLoaded)
                return;
            _map.ViewState.PropertyChanged -= Map_Changed;
            _map.YawChanged -= Map_Changed;
            _map.SrsChanged -= Map_Changed;
        }

        private void Map_Changed(object sender, EventArgs e)
        {
            Update();
        }

        /// <summary>
        /// Maps the original bitmap's pixels onto the view, from where the layer's corners fall on it.
        /// </summary>
        private Matrix PixelToView()
        {
            var srs = _coordinateTransformService.GetSpatialReferenceSystem(Info.Srid);
            var box = Info.BoundingBox;
            var a = ToView(box.UpperLeft, srs);
            var b = ToView(new Point(box.LowerRight.X, box.UpperLeft.Y), srs);
            var d = ToView(new Point(box.UpperLeft.X, box.LowerRight.Y), srs);
            double width = Info.OriginalBitmapWidth, height = Info.OriginalBitmapHeight;
            return new Matrix((b.X - a.X) / width, (b.Y - a.Y) / width, (d.X - a.X) / height, (d.Y - a.Y) / height, a.X, a.Y);
        }

        private Point ToView(Point location, SpatialReferenceSystemInfo srs)
        {
            return _map.GetViewPosition(_coordinateTransformService.Convert(location, srs, _map.Srs));
        }

        public void Update()
        {
            if (_map == null || Info == null || !_viewLoaded)
                return;
            try
            {
                var pixelToView = PixelToView();
                _view.Draw(_tiles, pixelToView);

                var viewToPixel = pixelToView;
                if (!viewToPixel.HasInverse)
                    return;
                viewToPixel.Invert();

                // The view's centre and resolution in the layer's own coordinates, which the pyramid uses.
                var box = Info.BoundingBox;
                var groundPerPixel = box.Width / Info.OriginalBitmapWidth;
                var centre = viewToPixel.Transform(new Point(_view.RenderSize.Width / 2, _view.RenderSize.Height / 2));
                var query = new MapTileServiceQuery
                {
                    GroundResolution = groundPerPixel / new Vector(pixelToView.M11, pixelToView.M12).Length,
                    LookAt = new Point(box.UpperLeft.X + centre.X * groundPerPixel, box.UpperLeft.Y - centre.Y * box.Height / Info.OriginalBitmapHeight),
                    ViewWidth = _view.RenderSize.Width,
                    ViewHeight = _view.RenderSize.Height
                };

                if (_taskId != null)
                    _tileService.CancelAsync(_taskId);
                _taskId = new object();
                _tileService.GetTilesAsync(query, _taskId);
            }
            catch (Exception x)
            {
                Trace.TraceWarning("Failed to update bitmap layer '{0}': {1}", Info.Folder, x);
            }
        }

        private void TileService_GetTilesCompleted(object sender, GetTilesCompletedEventArgs e)
        {
            if (e.UserState != _taskId)
                return;
            _taskId = null;
            if (e.Error != null)
                Trace.TraceWarning("Failed to get tiles of layer '{0}': {1}", Info.Folder, e.Error);
            if (e.Cancelled || e.Result == null || e.Result.IsEmpty)
                return;

            // Each tile at its place in the original bitmap's pixels: a layer-n tile spans 2^n of them per tile pixel.
            var result = e.Result;
            var box = Info.BoundingBox;
            var scale = Math.Pow(2, result.Layer);
            var x0 = (result.UpperLeft.X - box.UpperLeft.X) / box.Width * Info.OriginalBitmapWidth;
            var y0 = (box.UpperLeft.Y - result.UpperLeft.Y) / box.Height * Info.OriginalBitmapHeight;
            var tiles = new List<KeyValuePair<Rect, ImageSource>>();
            for (int row = 0; row < result.Tiles.GetLength(0); row++)
                for (int column = 0; column < result.Tiles.GetLength(1); column++)
                {
                    var tile = result.Tiles[row, column];
                    if (tile != null)
                        tiles.Add(new KeyValuePair<Rect, ImageSource>(
                            new Rect(x0 + column * result.TileWidth * scale, y0 + row * result.TileWidth * scale, tile.PixelWidth * scale, tile.PixelHeight * scale), tile));
                }
            _tiles = tiles;
            if (_map != null && _viewLoaded)
                _view.Draw(_tiles, PixelToView());
        }
    }
}
