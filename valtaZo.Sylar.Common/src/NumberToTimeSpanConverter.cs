/*
 * Converter between a number of seconds or milliseconds, chosen by Unit, and a TimeSpan;
 * ConvertBack returns the total in the same unit as a double.
 */
namespace valtaZo.Sylar.Common
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    [ValueConversion(typeof (double), typeof (TimeSpan))]
    public class NumberToTimeSpanConverter : IValueConverter
    {
        public Units Unit { get; set; }

        public NumberToTimeSpanConverter()
        {
            Unit = Units.Seconds;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return DependencyProperty.UnsetValue;
            }

            double number;

            try
            {
                // make sure number is in seconds
                number = System.Convert.ToDouble(value);
                // Example: 1500 with Milliseconds becomes 1.5, which gives a TimeSpan of 1.5
                // seconds.
                if (Unit == Units.Milliseconds)
                {
                    number /= 1000;
                }
            }
            catch
            {
                // A value that cannot be converted to double is passed through unchanged.
                return value;
            }

            // FromSeconds is outside the try, so NaN or an out-of-range number still throws.
            return TimeSpan.FromSeconds(number);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            if (!(value is TimeSpan))
            {
                throw new ArgumentException("value must be a TimeSpan");
            }

            // With Units.Seconds, the default, TotalSeconds is returned instead.
            if (Unit == Units.Milliseconds)
            {
                return ((TimeSpan) value).TotalMilliseconds;
            }

            return ((TimeSpan) value).TotalSeconds;
        }

        public enum Units
        {
            Milliseconds,
            Seconds
        }
    }
}
