/*
 * Subtracts two numbers of the same runtime type and returns the difference as a double. The
 * subtraction is either the first bound value minus a numeric converter parameter, or the first
 * bound value minus the second.
 */
using System;
using System.Windows;
using System.Globalization;
using System.Windows.Data;

namespace valtaZo.Sylar.Common
{
	public class NumericDifferenceConverter : IMultiValueConverter
	{
		public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
		{
			double difference = 0;

			try
			{
				if (MathHelper.IsNumber(parameter))
				{
					// The types must match exactly: an int 5 with an int parameter 3 gives 2.0,
					// but a double 5 with that int parameter gives UnsetValue.
					if (value.Length < 1 || value[0] == null || value[0] == DependencyProperty.UnsetValue || value[0].GetType() != parameter.GetType())
					{
						return DependencyProperty.UnsetValue;
					}
					
					difference = System.Convert.ToDouble(value[0]) - System.Convert.ToDouble(parameter);
				}
				else
				{
					if (value.Length < 2 || MultiValueConverterHelper.HasUnsetOrNullValues(value) || value[0].GetType() != value[1].GetType() || !(value[0] is IComparable))
					{
						return DependencyProperty.UnsetValue;
					}

					difference = System.Convert.ToDouble(value[0]) - System.Convert.ToDouble(value[1]);
				}
			}
			catch (Exception)
			{
				return DependencyProperty.UnsetValue;
			}

			return difference;
		}

		public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
