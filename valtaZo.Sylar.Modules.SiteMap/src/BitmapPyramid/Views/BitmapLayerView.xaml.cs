/*
 * A WPF control that stores the tiles and transform the presenter hands it and paints them in
 * OnRender. It passes its Loaded, Unloaded and size changes on to the presenter.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace valtaZo.Sylar.Modules.SiteMap.BitmapPyramid.Views
{
    /// <summary>
    /// Draws the tiles of a bitmap tile pyramid layer over the map.
    /// </summary>
    public partial class BitmapLayerView : UserControl, IBitmapLayerView
    {
        private IList<KeyValuePair<Rect, ImageSource>> _tiles;
        private Matrix _pixelToView;

        public BitmapLayerView()
        {
            InitializeComponent();
            Loaded += (s, e) => Presenter?.ViewLoaded();
            Unloaded += (s, e) => Presenter?.ViewUnloaded();
            // A size change reruns Update, so the next tile query covers the new visible area.
            SizeChanged += (s, e) => Presenter?.Update();
        }

        public BitmapLayerPresenter Presenter { get; set; }

        public void Draw(IList<KeyValuePair<Rect, ImageSource>> tiles, Matrix pixelToView)
        {
            _tiles = tiles;
            _pixelToView = pixelToView;
            // Draw paints nothing itself. InvalidateVisual schedules OnRender to run with the
            // stored values.
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            if (_tiles == null)
                return;
            // One pushed transform maps every tile rectangle from bitmap pixels to the view. The
            // Pop below must match it.
            dc.PushTransform(new MatrixTransform(_pixelToView));
            foreach (var tile in _tiles)
                dc.DrawImage(tile.Value, tile.Key);
            dc.Pop();
        }
    }
}
