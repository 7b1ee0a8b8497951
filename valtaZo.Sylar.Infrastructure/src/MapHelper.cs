using System;
using System.Windows;

namespace valtaZo.Sylar.Infrastructure
{
    /// <summary>
    /// Conversions between map coordinates and view pixels. A view shows the map around
    /// ViewState.LookAt, north up when the yaw is 0 and turned clockwise by the yaw (degrees);
    /// its longer side spans 2 * height * tan(AngleOfView / 2) map units.
    /// </summary>
    public static class MapHelper
    {
        /// <summary>
        /// Map units per pixel.
        /// </summary>
        public static double CalculateGroundResolution(double heightAboveGround, double viewWidth, double viewHeight) =>
            2 * heightAboveGround * Math.Tan(ViewState.AngleOfView / 2) / Math.Max(viewWidth, viewHeight);

        public static Point GetMapPosition(Point viewPosition, Size viewSize, ViewState viewState, double yaw)
        {
            var resolution = CalculateGroundResolution(viewState.HeightAboveGround, viewSize.Width, viewSize.Height);
            var dx = viewPosition.X - viewSize.Width / 2;
            var dy = viewPosition.Y - viewSize.Height / 2;
            var angle = -yaw * Math.PI / 180;
            var x = dx * Math.Cos(angle) - dy * Math.Sin(angle);
            var y = dx * Math.Sin(angle) + dy * Math.Cos(angle);
            return new Point(viewState.LookAt.X + x * resolution, viewState.LookAt.Y - y * resolution);
        }

        public static Point GetViewPosition(Point mapPosition, Size viewSize, ViewState viewState, double yaw)
        {
            var resolution = CalculateGroundResolution(viewState.HeightAboveGround, viewSize.Width, viewSize.Height);
            var x = (mapPosition.X - viewState.LookAt.X) / resolution;
            var y = (viewState.LookAt.Y - mapPosition.Y) / resolution;
            var angle = yaw * Math.PI / 180;
            return new Point(viewSize.Width / 2 + x * Math.Cos(angle) - y * Math.Sin(angle),
                             viewSize.Height / 2 + x * Math.Sin(angle) + y * Math.Cos(angle));
        }

        /// <summary>
        /// The position on a canvas whose origin is at the geo-reference offset, scaled by zoom over the
        /// resolution (map units per pixel along x and y), snapped to multiples of the filter value if positive.
        /// </summary>
        public static Point GetViewPosition(double x, double y, double zoom, double geoReferenceOffsetX, double geoReferenceOffsetY, Point resolution, double filterValue)
        {
            var viewX = (x - geoReferenceOffsetX) * zoom / resolution.X;
            var viewY = (geoReferenceOffsetY - y) * zoom / resolution.Y;
            if (filterValue > 0)
            {
                viewX = Math.Round(viewX / filterValue) * filterValue;
                viewY = Math.Round(viewY / filterValue) * filterValue;
            }
            return new Point(viewX, viewY);
        }

        /// <summary>
        /// Switches the map to another system, looking at the same place from the same height over the ground.
        /// </summary>
        public static void ChangeSrsButRetainGroundView(Map map, SpatialReferenceSystemInfo srs, ICoordinateTransformService coordinateTransformService)
        {
            var viewState = map.ViewState;
            var lookAt = new SpatialLocation(viewState.LookAt.X, viewState.LookAt.Y, map.Srs);
            var aside = new SpatialLocation(viewState.LookAt.X + viewState.HeightAboveGround, viewState.LookAt.Y, map.Srs);
            if (map.Srs != null &&
                coordinateTransformService.TryConvert(lookAt, srs, out var newLookAt) &&
                coordinateTransformService.TryConvert(aside, srs, out var newAside))
            {
                var height = ((Point)newAside - (Point)newLookAt).Length;
                map.SetViewState(newLookAt, height, srs);
            }
            else
            {
                map.Srs = srs;
            }
        }
    }
}
