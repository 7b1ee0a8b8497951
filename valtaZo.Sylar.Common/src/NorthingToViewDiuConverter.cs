/*
 * Vertical counterpart of the easting converter: reprojects an easting/northing pair from the
 * source into the destination spatial reference system and returns the Y of the view position from
 * MapHelper.GetViewPosition. It gives UnsetValue when an input is unset, the source has no
 * transform service or the reprojection fails.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Common
{
	[ValueConversion(typeof(double), typeof(double))]
	public class NorthingToViewDiuConverter : IMultiValueConverter
	{
		public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value.Length < 9 || MultiValueConverterHelper.HasUnsetValues(value))
			{
				return DependencyProperty.UnsetValue;
			}

			/* parse input */
			double easting = (double)value[0];
			double northing = (double)value[1];
			SpatialReferenceSystemInfo srcSrs = (SpatialReferenceSystemInfo)value[2];
			if (srcSrs == null || srcSrs.CoordinateTransformService == null)
			{
				return DependencyProperty.UnsetValue;
			}

			SpatialReferenceSystemInfo destSrs = (SpatialReferenceSystemInfo)value[3];

			double zoom = (double)value[4];
			double geoReferenceOffsetX = (double)value[5];
			double geoReferenceOffsetY = (double)value[6];
			Point resolution = (Point)value[7];

			double filterValue = (double)value[8];

			/* calculate result */
			SpatialLocation location;
			if (srcSrs.CoordinateTransformService.TryConvert(new SpatialLocation(easting, northing, srcSrs), destSrs, out location))
			{
				return MapHelper.GetViewPosition(location.X, location.Y, zoom, geoReferenceOffsetX, geoReferenceOffsetY, resolution, filterValue).Y;
			}

			return DependencyProperty.UnsetValue;
		}

		public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
