using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace valtaZo.Sylar.Common
{
    /// <summary>
    /// A binding converter converting an integer to a string using a format specifier.   
    /// </summary>
    [ValueConversion(typeof(int), typeof(string))]
    public class Int32ToStringConverter : IValueConverter
    {
        /// <summary>
        /// Gets or sets the number format applied as part of a String.Format method.
        /// </summary>
        public string NumberFormat { get; set; }
        /// <summary>
        /// Gets or sets a string being added before the value.
        /// </summary>
        public string PreUnit { get; set; }
        /// <summary>
        /// Gets or sets a string being added at the end of the formatted string.
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// A scaling factor; the value is multiplied with this factor.
        /// </summary>
        public int Factor { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Int32ToStringConverter"/> class.
        /// </summary>
        public Int32ToStringConverter()
        {
            Factor = 1;
        }

        /// <summary>
        /// Converts an integer to a string.
        /// </summary>
        /// <param name="value">The integer value.</param>
        /// <param name="targetType">The string type.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">The .Net format culture.</param>
        /// <returns>The formatted string.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int temp = System.Convert.ToInt32(value);
            temp *= Factor;
            return string.Format("{0}{1}{2}",
                String.IsNullOrEmpty(PreUnit) ? "" : PreUnit,
                String.IsNullOrEmpty(NumberFormat) ? temp.ToString(culture) : temp.ToString(NumberFormat, culture),
                String.IsNullOrEmpty(Unit) ? "" : Unit);
        }

        /// <summary>
        /// Converts a string to an integer.
        /// </summary>
        /// <param name="value">The formatted string.</param>
        /// <param name="targetType">The integer type.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">The .Net format culture.</param>
        /// <returns>The integer value.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string txt = (string)value;
            if (!String.IsNullOrEmpty(PreUnit) && txt.StartsWith(PreUnit))
            {
                txt = txt.Substring(PreUnit.Length, txt.Length - PreUnit.Length);
            }
            if (!String.IsNullOrEmpty(Unit) && txt.EndsWith(Unit))
            {
                txt = txt.Substring(0, txt.Length - Unit.Length);
            }
            int res;
            if (int.TryParse(txt, System.Globalization.NumberStyles.AllowLeadingWhite |
                                   System.Globalization.NumberStyles.AllowLeadingSign |
                                   System.Globalization.NumberStyles.AllowTrailingWhite |
                                   System.Globalization.NumberStyles.AllowThousands,
                                    culture, out res))
            {
                return res / Factor;
            }
            return DependencyProperty.UnsetValue;
        }
    }
}
