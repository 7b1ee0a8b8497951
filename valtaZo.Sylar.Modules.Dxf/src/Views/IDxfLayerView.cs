using System.Windows;
using System.Windows.Media;
using netDxf;

namespace valtaZo.Sylar.Modules.Dxf.Views
{
    public interface IDxfLayerView
    {
        DxfLayerPresenter Presenter { get; set; }

        /// <summary>
        /// Draws the drawing fitted to a layerSize rectangle at the origin, placed on the map by layerToView.
        /// </summary>
        void Draw(DxfDocument dxf, Size layerSize, Matrix layerToView);
    }
}
