/*
 * Scales a length in meters into the units of a target spatial reference system and back, using
 * its UnitsPerMeter factor. The single-value form takes the system as converter parameter. The
 * multi-value form takes the meters first and the system second, and forwards to the single-value
 * form.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Common
{
	[ValueConversion(typeof(double), typeof(double))]
	public class MetersToUnitOfLengthConverter : IValueConverter, IMultiValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			SpatialReferenceSystemInfo targetSrs = parameter as SpatialReferenceSystemInfo;

			if (targetSrs == null)
			{
				return DependencyProperty.UnsetValue;
			}

			double meters;
			if (TryConvertToDouble(value, out meters))
			{
				// For example, with UnitsPerMeter of 2, 5 meters becomes 10; ConvertBack divides
				// instead, turning 10 back into 5.
				return targetSrs.UnitsPerMeter * meters;
			}

			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			SpatialReferenceSystemInfo targetSrs = parameter as SpatialReferenceSystemInfo;

			if (targetSrs == null)
			{
				return DependencyProperty.UnsetValue;
			}

			double units;
			if (TryConvertToDouble(value, out units))
			{
				return units / targetSrs.UnitsPerMeter;
			}

			return value;
		}

		public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value.Length < 2 || MultiValueConverterHelper.HasUnsetValues(value))
			{
				return DependencyProperty.UnsetValue;
			}

			return Convert(value[0], targetType, value[1], culture);
		}

		public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		private static bool TryConvertToDouble(object o, out double d)
		{
			try
			{
				d = System.Convert.ToDouble(o);
				return true;
			}
			catch
			{
				d = double.NaN;
				return false;
			}
		}
	}
}
