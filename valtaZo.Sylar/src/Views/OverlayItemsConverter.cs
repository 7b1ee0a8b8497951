using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace valtaZo.Sylar.Views
{
    /// <summary>
    /// Wraps the overlay views of a map (UIElements that already sit on the map) so that a list can show them
    /// through a template (Item1 is the overlay) without taking them off the map.
    /// </summary>
    internal class OverlayItemsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as IEnumerable<object>)?.Select(o => Tuple.Create(o)).ToList();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
