/*
 * Formats a latitude held as a double as either decimal degrees or degrees-minutes-seconds text
 * with an N/S letter, and parses such text back into a signed double for two-way WPF bindings.
 * Convert and the multi-value Convert both pick a display mode and pass it to CreateString. The
 * mode is the DisplayMode property unless the parameter or the second bound value supplies one.
 * ConvertBack tries the DMS pattern first, then the plain decimal pattern, and feeds the parts to
 * CalculateAngle, which applies the southern sign. Both regexes are static and shared by all
 * instances.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Common
{
    /// <summary>
    /// A binding converter converting a double to a string using a latitude format specifier.   
    /// </summary>
    [ValueConversion(typeof(double), typeof(string))]
    public class DoubleToLatitudeStringConverter : IValueConverter, IMultiValueConverter
    {
        /// <summary>
        /// Matches degrees°minutes'seconds" followed by a hemisphere letter in either case; the
        /// seconds may carry a dot or comma fraction.
        /// </summary>
        public const string Pattern1 = @"^([0-9]*)°([0-9]*)'([0-9]*[.,]?[0-9]*)\""([NSns])$";
        /// <summary>
        /// Matches a signed decimal or exponent number with an optional trailing degree sign, so
        /// text produced in decimal-degrees mode can be read back.
        /// </summary>
        public const string Pattern2 = @"^([-+]?[0-9]*[,.]?[0-9]+([eE][-+]?[0-9]+)?)°?$";

        /// <summary>
        /// Static and only read in the constructor, so every new instance starts in decimal degrees
        /// until DisplayMode is set.
        /// </summary>
        private static LatitudeLongitudeDisplayMode _defaultDisplayMode = LatitudeLongitudeDisplayMode.DecimalDegrees;

        public DoubleToLatitudeStringConverter()
        {
            DisplayMode = _defaultDisplayMode;
        }

        private string CreateString(double d, LatitudeLongitudeDisplayMode displayMode, CultureInfo culture)
        {
            string res = string.Empty;
            switch (displayMode)
            {
                case LatitudeLongitudeDisplayMode.DecimalDegrees:
                    res = string.Format(culture, "{0:F6}°", d);
                    break;
                // Splits the magnitude and moves the sign into the letter: positive values get N,
                // zero and negatives get S. Example: -12.5 gives degrees 12, minutes (uint)(750 -
                // 720) = 30 and seconds 45000 - 750 * 60 = 0, so the text is 12°30'0.00000"S.
                case LatitudeLongitudeDisplayMode.DegreesMinutesSeconds:
                    double x = Math.Abs(d);
                    uint degrees = (uint)x;
                    uint minutes = (uint)(x * 60 - degrees * 60);
                    double seconds = x * 3600 - (degrees * 60 + minutes) * 60;
                    res = string.Format(culture, "{0}°{1}'{2:F5}\"{3}", degrees, minutes, seconds,
                        d > 0 ? "N" : "S");
                    break;
            }
            return res;
        }

        private static Regex r1 = new Regex(Pattern1);
        private static Regex r2 = new Regex(Pattern2);


        /// <summary>
        /// Example: 12, 30, 36 and "s" give (12 + (30 + 0.6) / 60) * -1 = -12.51. Any hemisphere
        /// other than s, including an empty one, keeps the positive sign.
        /// </summary>
        private double CalculateAngle(double degrees, double minutes, double seconds, string hemisphere)
        {
            return (degrees + ((minutes + seconds / 60d) / 60d)) * (hemisphere.ToLower().Equals("s") ? -1d : 1d);
        }


        /// <summary>
        /// Converts a double to a string.
        /// </summary>
        /// <param name="value">The double value.</param>
        /// <param name="targetType">The string type.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">The .Net format culture.</param>
        /// <returns>The formatted string.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double d;
            try
            {
                // Values that cannot be converted to a double are passed back unchanged instead of
                // being formatted.
                d = System.Convert.ToDouble(value);
            }
            catch
            {
                return value;
            }
            LatitudeLongitudeDisplayMode dm = DisplayMode;
            // A display mode passed as the converter parameter overrides DisplayMode for this call
            // only.
            if (parameter is LatitudeLongitudeDisplayMode)
                dm = (LatitudeLongitudeDisplayMode)parameter;
            return CreateString(d, dm, culture);
        }

        /// <summary>
        /// Converts a string to a double.
        /// </summary>
        /// <param name="value">The formatted string.</param>
        /// <param name="targetType">The string double.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">The .Net format culture.</param>
        /// <returns>The double value.</returns>
        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            string str = value as string;
            if (str == null)
                return value;

            double d = 0, minutes = 0, seconds = 0;
            string hemisphere = string.Empty;

            // The DMS form is tried first. The regex accepts either decimal separator, but
            // double.Parse reads the digits by the given culture's rules.
            Match m = r1.Match(str);
            if (m.Success)
            {
                d = double.Parse(m.Groups[1].Value, culture);
                minutes = double.Parse(m.Groups[2].Value, culture);
                seconds = double.Parse(m.Groups[3].Value, culture);
                hemisphere = m.Groups[4].Value;
                return CalculateAngle(d, minutes, seconds, hemisphere);
            }
            else
            {
                // In the decimal form, minutes, seconds and hemisphere keep their defaults, so
                // CalculateAngle returns the parsed number with its own sign; for example "-12.5°"
                // gives -12.5.
                m = r2.Match(str);
                if (m.Success)
                {
                    d = double.Parse(m.Groups[1].Value, culture);
                    return CalculateAngle(d, minutes, seconds, hemisphere); ;
                }
            }
            // Text matching neither pattern yields UnsetValue, which the binding treats as no
            // value.
            return DependencyProperty.UnsetValue;
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A missing or unset first value gives UnsetValue instead of text.
            if (values == null || values == DependencyProperty.UnsetValue || values.Length < 1 ||
                values[0] == null || values[0] == DependencyProperty.UnsetValue)
                return DependencyProperty.UnsetValue;

            double d;
            try
            {
                d = System.Convert.ToDouble(values[0]);
            }
            catch
            {
                return values[0];
            }
            LatitudeLongitudeDisplayMode dm = DisplayMode;
            // An optional second bound value lets the display mode itself come from a binding.
            if (values.Length > 1 && values[1] is LatitudeLongitudeDisplayMode)
                dm = (LatitudeLongitudeDisplayMode)values[1];
            return CreateString(d, dm, culture);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
           CultureInfo culture)
        {
            // Only one-way multi-binding is supported; this ConvertBack always throws.
            throw new NotImplementedException();
        }

        public LatitudeLongitudeDisplayMode DisplayMode { get; set; }
    }


}
