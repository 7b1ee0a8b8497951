/*
 * WPF multi-binding converter that turns two DateTime values, start first and end second, into the
 * TimeSpan between them, optionally rounded to whole seconds.
 */
namespace valtaZo.Sylar.Common
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    [ValueConversion(typeof (DateTime), typeof (TimeSpan))]
    public class DateTimeToTimeSpanConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                throw new ArgumentNullException();
            }

            // A null or unset input returns UnsetValue, so the binding uses its fallback instead
            // of throwing.
            if (
                value[0] == null ||
                value[1] == null ||
                value[0] == DependencyProperty.UnsetValue ||
                value[1] == DependencyProperty.UnsetValue)
            {
                return DependencyProperty.UnsetValue;
            }

            if (!(value[0] is DateTime) || !(value[1] is DateTime))
            {
                throw new ArgumentException("Time stamp must be a DateTime struct", "value[0]");
            }

            var dt1 = (DateTime) value[0];
            var dt2 = (DateTime) value[1];

            // Math.Round rounds half to even here, so 2.6 s becomes 3 s, 2.5 s becomes 2 s and
            // -1.4 s becomes -1 s.
            if (DiscardFractionalSeconds)
            {
                return TimeSpan.FromSeconds(Math.Round((dt2 - dt1).TotalSeconds));
            }

            // The result is end minus start, so an end earlier than the start gives a negative
            // TimeSpan.
            return dt2 - dt1;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public bool DiscardFractionalSeconds { get; set; }
    }
}
