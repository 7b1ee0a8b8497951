using System;
using System.Globalization;
using System.Windows.Data;

namespace valtaZo.Sylar.Common
{
    /// <summary>
    /// Converts a missing or empty string to NullOrEmptyValue and any other to DefaultValue.
    /// </summary>
    public class StringToObjectConverter : IValueConverter
    {
        public object NullOrEmptyValue { get; set; }
        public object DefaultValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            string.IsNullOrEmpty(value as string) ? NullOrEmptyValue : DefaultValue;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
