/*
 * Multi-binding converter deciding whether units of one device category are shown: values[0] is
 * the category and values[1] the filter items, and the result is false only when an unchecked
 * filter item has that category.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using valtaZo.Sylar.Common;

namespace valtaZo.Sylar.Views
{
    internal class DeviceCategoryFilterConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // An unset or null input returns UnsetValue, so the binding uses its fallback and the
            // category is never converted.
            if (MultiValueConverterHelper.HasUnsetOrNullValues(values)) return DependencyProperty.UnsetValue;

            var deviceCategory = System.Convert.ToUInt32(values[0]);
            return !(values[1] as UnitFilterItemCollection).Any(f => f.DeviceCategory == deviceCategory && !f.IsChecked);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
