/*
 * Converter that returns true when the value equals any of five configurable TrueValue objects,
 * and converts a boolean back to TrueValue1 or FalseValue.
 */
namespace valtaZo.Sylar.Common
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    [ValueConversion(typeof (string), typeof (object))]
    public class ValueToBooleanConverter : IValueConverter
    {
        public ValueToBooleanConverter()
        {
            // All slots default to true, so a slot left unset only matches a boolean true.
            TrueValue1 = true;
            TrueValue2 = true;
            TrueValue3 = true;
            TrueValue4 = true;
            TrueValue5 = true;
            FalseValue = false;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return DependencyProperty.UnsetValue;
            }

            // Matching uses the value's own Equals, so the types must agree: with TrueValue1 "A"
            // and TrueValue2 "B", "B" gives true and "C" gives false.
            return
                value.Equals(TrueValue1) || value.Equals(TrueValue2) || value.Equals(TrueValue3) ||
                value.Equals(TrueValue4) || value.Equals(TrueValue5);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-boolean value throws on this cast.
            if ((bool) value)
                return TrueValue1;
            return FalseValue;
        }

        public object TrueValue1 { get; set; }

        public object TrueValue2 { get; set; }

        public object TrueValue3 { get; set; }

        public object TrueValue4 { get; set; }

        public object TrueValue5 { get; set; }

        public object FalseValue { get; set; }
    }
}
