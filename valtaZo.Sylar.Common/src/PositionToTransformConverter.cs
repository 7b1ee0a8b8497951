/*
 * Places a map element: takes a Point or Position in a source spatial reference system, reprojects
 * it into the target system, and maps it to view coordinates with MapHelper.GetViewPosition. It
 * returns a TranslateTransform to that spot. All eight inputs must be present and non-null,
 * otherwise the result is UnsetValue.
 */
using System;
using System.Windows;
using System.Windows.Data;

using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Common
{
	/// <summary>Converter for translating a Position (or Point) to a TranslateTransform</summary>
	public class PositionToTransformConverter : IMultiValueConverter
	{
		public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Inputs in order: position, source SRS, target SRS, zoom, offset X, offset Y,
			// resolution Point, filter value.
			if (value.Length < 8 || MultiValueConverterHelper.HasUnsetOrNullValues(value))
			{
				return DependencyProperty.UnsetValue;
			}

			Point position;
			Point viewPosition;

			/* parse input */
			if (value[0] is Point) { position = (Point)value[0]; }
			else if (value[0] is Position) { position = ((Position)value[0]).ToPoint(); }
			else { return DependencyProperty.UnsetValue; }

			SpatialReferenceSystemInfo sourceSrs = value[1] as SpatialReferenceSystemInfo;
			SpatialReferenceSystemInfo targetSrs = value[2] as SpatialReferenceSystemInfo;
			if (sourceSrs == null || targetSrs == null || sourceSrs.CoordinateTransformService == null)
			{
				return DependencyProperty.UnsetValue;
			}

			// reproject position
			Point reprojectedPosition = sourceSrs.CoordinateTransformService.Convert(position, sourceSrs, targetSrs);

			/* parse input */
			double zoom = System.Convert.ToDouble(value[3]);
			double geoReferenceOffsetX = System.Convert.ToDouble(value[4]);
			double geoReferenceOffsetY = System.Convert.ToDouble(value[5]);
			Point resolution = (Point)value[6];

			double filterValue = System.Convert.ToDouble(value[7]);

			// apply same logic as canvas
			viewPosition = MapHelper.GetViewPosition(reprojectedPosition.X, reprojectedPosition.Y, zoom, geoReferenceOffsetX, geoReferenceOffsetY, resolution, filterValue);

			// returning infinity or NaN will cause layout manager to break down
			if (Double.IsInfinity(viewPosition.X) || Double.IsNaN(viewPosition.X) || Double.IsInfinity(viewPosition.Y) || Double.IsNaN(viewPosition.Y))
			{
				return DependencyProperty.UnsetValue;
			}

			return new System.Windows.Media.TranslateTransform(viewPosition.X, viewPosition.Y);
		}

		public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
