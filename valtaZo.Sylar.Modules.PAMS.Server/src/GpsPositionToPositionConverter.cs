/*
 * Multi-binding converter that builds a Position from a GpsPosition, a spatial reference system
 * and a height offset, in that binding order.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class GpsPositionToPositionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // An unset or null value, or fewer than three values, yields UnsetValue so the binding
            // falls back to its fallback or default value.
            if (MultiValueConverterHelper.HasUnsetOrNullValues(values) || values.Length < 3)
            {
                return DependencyProperty.UnsetValue;
            }

            var gpsPosition = values[0] as GpsPosition;
            var srs = values[1] as SpatialReferenceSystemInfo;
            var zOffset = System.Convert.ToDouble(values[2]);

            var location = gpsPosition.GetLocation(srs);
            // Height is altitude minus the offset, e.g. 350 - 20 = 330; a missing altitude,
            // heading, track or speed becomes 0.
            var height = gpsPosition.Altitude - zOffset;

            var position = new Position
            {
                Easting = location.X,
                Northing = location.Y,
                Height = height ?? 0,
                Heading = gpsPosition.Heading ?? 0,
                Track = gpsPosition.Track ?? 0,
                Speed = gpsPosition.Speed ?? 0,
                UtcTimestamp = gpsPosition.UtcDate
            };

            return position;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
