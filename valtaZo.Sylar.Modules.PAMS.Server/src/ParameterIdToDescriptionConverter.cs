/*
 * WPF value converter that maps a numeric parameter ID to its description in
 * Parameters.Definitions. It supports one-way binding only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server {
	/// <summary>
	/// Converter for mapping a parameter ID to its description.
	/// </summary>
	[ValueConversion(typeof(int), typeof(string))]
	public class ParameterIdToDescriptionConverter : IValueConverter {
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			// A null value becomes 0, and a negative number throws OverflowException.
			var parameterId = System.Convert.ToUInt32(value);
			// An unknown ID yields UnsetValue, so the binding uses its fallback or default value.
			return Parameters.Definitions.ContainsKey(parameterId) ? Parameters.Definitions[parameterId].Description : DependencyProperty.UnsetValue;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}
	}
}
