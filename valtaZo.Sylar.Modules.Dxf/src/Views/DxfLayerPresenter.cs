using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Media;
using netDxf;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.SiteMap.Infrastructure;

namespace valtaZo.Sylar.Modules.Dxf.Views
{
    /// <summary>
    /// Presents a "content-dxf-file" layer: the DXF file ImportFile copied into the layer folder, drawn over the
    /// layer's bounding box and redrawn as the map moves.
    /// </summary>
    public class DxfLayerPresenter : MapLayerPresenterBase
    {
        private readonly IDxfLayerView _view;
        private DxfDocument _dxf;

        public DxfLayerPresenter(IDxfLayerView view, ICoordinateTransformService coordinateTransformService)
            : base(view, coordinateTransformService)
        {
            _view = view;
            _view.Presenter = this;
        }

        public override string LayerDataFormat => "content-dxf-file";

        public override void SetLayerSettings(MapLayerInfo info)
        {
            Info = info;
            _dxf = DxfDocument.Load(Path.Combine(info.Folder, Path.GetFileName(info.SourcePath)));
            Update();
        }

        public override void Update()
        {
            if (Map == null || Info == null || _dxf == null)
                return;
            try
            {
                // The layer's corners on the view give its size there and its turn with the map's yaw.
                var corners = LayerToView(1, 1);
                var size = new Size(new Vector(corners.M11, corners.M12).Length, new Vector(corners.M21, corners.M22).Length);
                if (size.Width > 0 && size.Height > 0)
                    _view.Draw(_dxf, size, new Matrix(corners.M11 / size.Width, corners.M12 / size.Width, corners.M21 / size.Height, corners.M22 / size.Height, corners.OffsetX, corners.OffsetY));
            }
            catch (Exception x)
            {
                Trace.TraceWarning("Failed to place DXF layer '{0}': {1}", Info.Folder, x);
            }
        }
    }
}
