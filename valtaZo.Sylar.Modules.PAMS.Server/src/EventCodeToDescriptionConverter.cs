/*
 * One-way WPF binding converter: an EventCodeInfo shows as its Name, while any other value, or one
 * whose Name is null, passes through unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	/// <summary>
	/// Gives the description (name) of an event code.
	/// </summary>
	public class EventCodeToDescriptionConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return (value as EventCodeInfo)?.Name ?? value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
