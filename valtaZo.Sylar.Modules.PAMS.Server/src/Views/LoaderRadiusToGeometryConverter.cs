using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Turns a radius parameter of a loader and the map into a circle around the loader in view coordinates.
    /// Values: the parameter value, the map; the others only trigger an update (view state, yaw, position, value).
    /// </summary>
    internal class LoaderRadiusToGeometryConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var radius = values[0] as ParameterValue;
            var map = values[1] as Map;
            var unit = radius?.Device?.Unit;
            if (map == null || unit == null || radius.Value == null || !unit.HasLocation(map.Srs))
                return Geometry.Empty;
            double pixels = System.Convert.ToDouble(radius.Value, CultureInfo.InvariantCulture) / map.GetGroundResolution();
            if (double.IsNaN(pixels) || double.IsInfinity(pixels))
                return Geometry.Empty;
            return new EllipseGeometry(map.GetViewPosition(unit.GetLocation(map.Srs)), pixels, pixels);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
