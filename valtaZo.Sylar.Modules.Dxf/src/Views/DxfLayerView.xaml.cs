/*
 * Renders a DXF drawing for DxfLayerPresenter. Draw stores the drawing, its fitted size and the
 * layer-to-view matrix, then invalidates the control, and OnRender draws from those fields. Load,
 * unload and resize are forwarded to the presenter, whose Update calls Draw again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using netDxf;

namespace valtaZo.Sylar.Modules.Dxf.Views
{
    /// <summary>
    /// Draws a DXF layer over the map.
    /// </summary>
    public partial class DxfLayerView : UserControl, IDxfLayerView
    {
        private DxfDocument _dxf;
        private Size _layerSize;
        private Matrix _layerToView;

        public DxfLayerView()
        {
            InitializeComponent();
            Loaded += (s, e) => Presenter?.ViewLoaded();
            Unloaded += (s, e) => Presenter?.ViewUnloaded();
            SizeChanged += (s, e) => Presenter?.Update();
        }

        public DxfLayerPresenter Presenter { get; set; }

        public void Draw(DxfDocument dxf, Size layerSize, Matrix layerToView)
        {
            _dxf = dxf;
            _layerSize = layerSize;
            _layerToView = layerToView;
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            if (_dxf == null)
                return;

            // Pens are in drawing units: one drawing unit per view pixel of the fitted drawing.
            var extents = new Rect();
            DxfUtils.DeduceDrawingExtents(_dxf, ref extents);
            // This gives drawing units per view pixel. For example, a drawing 200 units wide
            // fitted to 400 pixels gives 0.5, so lines are 0.5 units thick and points have a
            // radius of 1 unit. An empty drawing leaves Width at 0, and the value falls back to 1.
            var pixel = extents.Width > 0 ? (float)(extents.Width / _layerSize.Width) : 1f;

            dc.PushTransform(new MatrixTransform(_layerToView));
            new DxfDrawer { DefaultLineThickness = pixel, DefaultPointRadius = 2 * pixel }.DrawDxfDocument(_dxf, dc, new Rect(_layerSize));
            dc.Pop();
        }
    }
}
