using System;
using System.Globalization;
using System.Windows.Data;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	/// <summary>
	/// Gives the category of an event code (or passes a category through).
	/// </summary>
	public class EventCodeToEventCategoryConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value is EventCodeInfo eventCode ? eventCode.Category : value ?? EventCategory.Other;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
