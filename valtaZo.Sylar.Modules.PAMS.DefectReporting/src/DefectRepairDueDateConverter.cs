/*
 * One-way WPF converter that shows a stored due date as its option label when it equals one of the
 * fixed marker dates, and otherwise as that date moved into the active site's time zone.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using valtaZo.Sylar.Infrastructure;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.DefectReporting
{
	public class DefectRepairDueDateConverter : IValueConverter
	{
		/// <summary>
		/// Only options with a DateValue become keys, so the Pick a date and No date options can
		/// never match.
		/// </summary>
		private static Dictionary<DateTime, RepairDueOption> _lookup = RepairDueOption.Options
				.Where(o => o.DateValue.HasValue)
				.ToDictionary(o => o.DateValue.Value);

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is DateTime)
			{
				var dateTime = (DateTime)value;
				RepairDueOption option;
				if (_lookup.TryGetValue(dateTime, out option))
				{
					return option.DisplayValue;
				}
				// An ordinary UTC date that is no marker is shown as site-local time.
				return TimeZoneInfo.ConvertTimeFromUtc(dateTime, Root.Instance.ActiveSite.TimeZone);
			}
			// Null or any non-DateTime value gives UnsetValue, so the binding falls back to its
			// default.
			return DependencyProperty.UnsetValue;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
