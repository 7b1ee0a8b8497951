/*
 * Keeps a bitmap pyramid layer on the map in step with the view. Update redraws the tiles it
 * already holds at the current placement, then starts an asynchronous tile request for the visible
 * area and cancels any older request. The completion handler drops every answer whose token is not
 * the latest. It places the returned tile grid as rectangles in the original bitmap's pixels and
 * redraws. SetLayerSettings must run before Update does anything, because Info is needed for every
 * placement.
 */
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
    public class BitmapLayerPresenter : MapLayerPresenterBase
    {
        private readonly IBitmapLayerView _view;
        private readonly IMapTileService _tileService;
        /// <summary>
        /// Starts empty, so the first Draw shows nothing. Only a completed request replaces it, and
        /// always with a whole new list.
        /// </summary>
        private IList<KeyValuePair<Rect, ImageSource>> _tiles = new KeyValuePair<Rect, ImageSource>[0];
        /// <summary>
        /// The token of the request in flight, or null when none is running. The completion handler
        /// compares it by reference.
        /// </summary>
        private object _taskId;

        public BitmapLayerPresenter(IBitmapLayerView view, IMapTileService tileService, ICoordinateTransformService coordinateTransformService)
            : base(view, coordinateTransformService)
        {
            _view = view;
            _tileService = tileService;
            _view.Presenter = this;
            _tileService.GetTilesCompleted += TileService_GetTilesCompleted;
        }

        public override string LayerDataFormat => "bitmap-tile-pyramid";

        public override void SetLayerSettings(MapLayerInfo info)
        {
            Info = info;
            // The service needs the box and folder before the Update below queries it.
            _tileService.BoundingBox = info.BoundingBox;
            _tileService.Folder = info.Folder;
            Update();
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
            if (_taskId != null)
                _tileService.CancelAsync(_taskId);
            _taskId = null;
        }

        /// <summary>
        /// Maps the original bitmap's pixels onto the view, from where the layer's corners fall on it.
        /// </summary>
        private Matrix PixelToView()
        {
            return LayerToView(Info.OriginalBitmapWidth, Info.OriginalBitmapHeight);
        }

        public override void Update()
        {
            // Returns quietly until the map, the layer settings and a loaded view are all present.
            if (Map == null || Info == null || !IsViewLoaded)
                return;
            try
            {
                var pixelToView = PixelToView();
                // Redraws the old tiles at the new transform right away, so panning does not wait
                // for the service.
                _view.Draw(_tiles, pixelToView);

                var viewToPixel = pixelToView;
                // A singular matrix cannot map view points back to bitmap pixels, so the method
                // stops after drawing.
                if (!viewToPixel.HasInverse)
                    return;
                viewToPixel.Invert();

                // The view's centre and resolution in the layer's own coordinates, which the pyramid uses.
                var box = Info.BoundingBox;
                // Ground units per bitmap pixel. For example, a box 1000 wide over 2000 pixels
                // gives 0.5.
                var groundPerPixel = box.Width / Info.OriginalBitmapWidth;
                var centre = viewToPixel.Transform(new Point(_view.RenderSize.Width / 2, _view.RenderSize.Height / 2));
                // (M11, M12) is where one bitmap pixel step lands in the view, so its length is
                // view pixels per bitmap pixel. With 0.5 ground per pixel and a length of 2,
                // GroundResolution is 0.25. LookAt subtracts in Y because bitmap rows grow
                // downwards and the box's Y grows upwards.
                var query = new MapTileServiceQuery
                {
                    GroundResolution = groundPerPixel / new Vector(pixelToView.M11, pixelToView.M12).Length,
                    LookAt = new Point(box.UpperLeft.X + centre.X * groundPerPixel, box.UpperLeft.Y - centre.Y * box.Height / Info.OriginalBitmapHeight),
                    ViewWidth = _view.RenderSize.Width,
                    ViewHeight = _view.RenderSize.Height
                };

                // Only the newest request stays in flight. An older answer would be dropped by the
                // token check anyway.
                if (_taskId != null)
                    _tileService.CancelAsync(_taskId);
                // A fresh object for each request gives a token that no earlier request can match.
                _taskId = new object();
                _tileService.GetTilesAsync(query, _taskId);
            }
            catch (Exception x)
            {
                // Errors are logged as warnings. The presenter keeps the tiles it had.
                Trace.TraceWarning("Failed to update bitmap layer '{0}': {1}", Info.Folder, x);
            }
        }

        private void TileService_GetTilesCompleted(object sender, GetTilesCompletedEventArgs e)
        {
            // A stale answer, one from a request since replaced, is ignored.
            if (e.UserState != _taskId)
                return;
            // Cleared so that a later ViewUnloaded or Update does not cancel a request that has
            // already finished.
            _taskId = null;
            if (e.Error != null)
                Trace.TraceWarning("Failed to get tiles of layer '{0}': {1}", Info.Folder, e.Error);
            // An error, a cancellation or an empty result leaves the current tiles in place.
            if (e.Cancelled || e.Result == null || e.Result.IsEmpty)
                return;

            // Each tile at its place in the original bitmap's pixels: a layer-n tile spans 2^n of them per tile pixel.
            var result = e.Result;
            var box = Info.BoundingBox;
            // Layer 0 gives 1 bitmap pixel per tile pixel, and layer 3 gives 8.
            var scale = Math.Pow(2, result.Layer);
            // For example, a result at X 250 in a box from X 0 that is 1000 wide, over 2000
            // pixels, gives x0 = 500.
            var x0 = (result.UpperLeft.X - box.UpperLeft.X) / box.Width * Info.OriginalBitmapWidth;
            var y0 = (box.UpperLeft.Y - result.UpperLeft.Y) / box.Height * Info.OriginalBitmapHeight;
            var tiles = new List<KeyValuePair<Rect, ImageSource>>();
            for (int row = 0; row < result.Tiles.GetLength(0); row++)
                for (int column = 0; column < result.Tiles.GetLength(1); column++)
                {
                    var tile = result.Tiles[row, column];
                    // A null cell leaves a gap.
                    if (tile != null)
                        tiles.Add(new KeyValuePair<Rect, ImageSource>(
                            new Rect(x0 + column * result.TileWidth * scale, y0 + row * result.TileWidth * scale, tile.PixelWidth * scale, tile.PixelHeight * scale), tile));
                }
            _tiles = tiles;
            // The answer may arrive after the view has unloaded. The tiles are still stored, but
            // they are drawn only while the view is shown.
            if (Map != null && IsViewLoaded)
                _view.Draw(_tiles, PixelToView());
        }
    }
}
