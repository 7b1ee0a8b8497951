/*
 * Reports whether an enum value has a given flag set. The flag comes from the converter parameter
 * in single bindings and from the second value in multi-bindings. Non-enum inputs give UnsetValue,
 * and conversion back is not implemented.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace valtaZo.Sylar.Common
{
	public class FlagToBoolConverter : IValueConverter, IMultiValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			Enum flagValue;
			Enum parameterValue;

			// HasFlag is true only when every bit of the parameter is set, so a parameter of value
			// zero always gives true, and enums of different types make HasFlag throw.
			if ((flagValue = value as Enum) != null && (parameterValue = parameter as Enum) != null)
			{
				return flagValue.HasFlag(parameterValue);
			}

			return DependencyProperty.UnsetValue;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			Enum flagValue;
			Enum parameterValue;

			if ((flagValue = values[0] as Enum) != null && (parameterValue = values[1] as Enum) != null)
			{
				return flagValue.HasFlag(parameterValue);
			}

			return DependencyProperty.UnsetValue;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
