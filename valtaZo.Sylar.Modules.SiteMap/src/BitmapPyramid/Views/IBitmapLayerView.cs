using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace valtaZo.Sylar.Modules.SiteMap.BitmapPyramid.Views
{
    public interface IBitmapLayerView
    {
        BitmapLayerPresenter Presenter { get; set; }

        /// <summary>
        /// The view's size; it covers the map view.
        /// </summary>
        Size RenderSize { get; }

        /// <summary>
        /// Draws the tiles, each at its rectangle in the original bitmap's pixels, placed on the map by pixelToView.
        /// </summary>
        void Draw(IList<KeyValuePair<Rect, ImageSource>> tiles, Matrix pixelToView);
    }
}
