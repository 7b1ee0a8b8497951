using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Media;
using netDxf;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.SiteMap.Infrastructure;

namespace valtaZo.Sylar.Modules.Dxf.Views
{
    /// <summary>
    /// Presents a "content-dxf-file" layer: the DXF file ImportFile copied into the layer folder, drawn over the
    /// layer's bounding box and redrawn as the map moves.
    /// </summary>
    public class DxfLayerPresenter : ILayerPresenter
    {
        private readonly IDxfLayerView _view;
        private readonly ICoordinateTransformService _coordinateTransformService;
        private DxfDocument _dxf;
        private Map _map;
        private bool _viewLoaded;

        public DxfLayerPresenter(IDxfLayerView view, ICoordinateTransformService coordinateTransformService)
        {
            _view = view;
            _coordinateTransformService = coordinateTransformService;
            _view.Presenter = this;
        }

        public object View => _view;

        public string LayerDataFormat => "content-dxf-file";

        public MapLayerInfo Info { get; private set; }

        public void SetLayerSettings(MapLayerInfo info)
        {
            Info = info;
            _dxf = DxfDocument.Load(Path.Combine(info.Folder, Path.GetFileName(info.SourcePath)));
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

        public void Update()
        {
            if (_map == null || Info == null || _dxf == null)
                return;
            try
            {
                // The layer's corners on the view give its size there and its turn with the map's yaw.
                var srs = _coordinateTransformService.GetSpatialReferenceSystem(Info.Srid);
                var box = Info.BoundingBox;
                var a = ToView(box.UpperLeft, srs);
                var b = ToView(new Point(box.LowerRight.X, box.UpperLeft.Y), srs);
                var d = ToView(new Point(box.UpperLeft.X, box.LowerRight.Y), srs);
                var size = new Size((b - a).Length, (d - a).Length);
                if (size.Width > 0 && size.Height > 0)
                    _view.Draw(_dxf, size, new Matrix((b.X - a.X) / size.Width, (b.Y - a.Y) / size.Width, (d.X - a.X) / size.Height, (d.Y - a.Y) / size.Height, a.X, a.Y));
            }
            catch (Exception x)
            {
                Trace.TraceWarning("Failed to place DXF layer '{0}': {1}", Info.Folder, x);
            }
        }

        private Point ToView(Point location, SpatialReferenceSystemInfo srs)
        {
            return _map.GetViewPosition(_coordinateTransformService.Convert(location, srs, _map.Srs));
        }
    }
}
