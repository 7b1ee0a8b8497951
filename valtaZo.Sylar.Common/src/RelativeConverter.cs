/*
 * Multi-binding converter that maps a position between a minimum and a maximum to its fraction of
 * that range. The fraction is scaled by an optional fourth amplitude value that defaults to 1.
 */
namespace valtaZo.Sylar.Common
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    public class RelativeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var min = System.Convert.ToDouble(values[0]);
                var max = System.Convert.ToDouble(values[1]);
                var pos = System.Convert.ToDouble(values[2]);
                var amp = values.Length > 3 ? System.Convert.ToDouble(values[3]) : 1.0;

                // Example: min 0, max 200, pos 50 and amp 300 give 0.25, then 75. Equal min and
                // max divide by zero and give infinity or NaN, not an exception.
                var d = (pos - min)/(max - min);

                // clamp value
                if (parameter != null && System.Convert.ToBoolean(parameter))
                {
                    // Clamping happens before scaling, so with a true parameter pos 250 gives 1.0
                    // and then 300.
                    d = Math.Min(1.0, Math.Max(0.0, d));
                }

                return d*amp;
            }
            catch
            {
                // Reached on any conversion failure, on fewer than three values, or on a parameter
                // that is not a boolean.
                return DependencyProperty.UnsetValue;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
