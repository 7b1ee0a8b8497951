using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Views
{
    /// <summary>
    /// Places a unit or a measure path vertex on a map: values are the item and the map, further values only trigger
    /// a new placement (position, view state, yaw).
    /// </summary>
    internal class MapPositionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var map = values[1] as Map;
            var position = map == null ? null : GetViewPosition(values[0], map);
            return position.HasValue ? new TranslateTransform(position.Value.X, position.Value.Y) : DependencyProperty.UnsetValue;
        }

        public static Point? GetViewPosition(object item, Map map)
        {
            if (map.Srs == null)
                return null;
            if (item is Unit unit && unit.HasLocation(map.Srs))
                return map.GetViewPosition(unit.GetLocation(map.Srs));
            if (item is Vertex vertex && vertex.Srs != null)
                return map.GetViewPosition(new SpatialLocation(vertex.Position.X, vertex.Position.Y, vertex.Srs));
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// The view points of a measure path on a map: values are the path and the map, further values only trigger.
    /// </summary>
    internal class MeasurePathPointsConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var path = values[0] as IEnumerable<Vertex>;
            var map = values[1] as Map;
            if (path == null || map == null)
                return DependencyProperty.UnsetValue;
            return new PointCollection(path.Select(v => MapPositionConverter.GetViewPosition(v, map)).Where(p => p.HasValue).Select(p => p.Value));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
