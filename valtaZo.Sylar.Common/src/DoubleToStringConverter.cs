using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Globalization;
using System.Security;

namespace valtaZo.Sylar.Common
{
    /// <summary>
    /// A binding converter converting a double to a string using a format specifier.   
    /// </summary>
    /// <example>
    /// Following example shows two ways to use the BindingConverter DoubleToStringConverter.  
    ///  - As a static resource to view the binding string in design time  
    ///  - Inline in the binding definition.    
    ///    
    ///    - The specified format is the string format that can be passed to the String.Format method.  
    ///    - The unit is the last manipulation to be done on the value prior to display.   
    ///  
    ///  In following example the binding would have displayed Elevation as: 5.248 m
    ///  The conversion process is the reverse of the above described process:
    ///    value is first converted i.e. the unit is removed and the format found.
    ///    
    ///  <code>
    ///       <UserControl.Resources>
    ///           <cc:DoubleToStringConverter x:Key="Format" NumberFormat="#,##0.000" Unit=" m"/>
    ///       </UserControl.Resources>
    ///  <!-- Display format as:   5.248 m -->
    ///  <TextBlock Text="{Binding ElementName=uc:modelData, Path=Elevation, Converter={StaticResource Format}}"/>
    ///  <!-- Display format as:   5.24800 m -->
    ///  <TextBlock Text="{Binding ElementName=uc:modelData, Path=Elevation, Converter={cc:DoubleToStringConverter Unit=' m', NumberFormat='#,##0.00000'}}"/>
    ///  </code>
    /// </example>
    [Obsolete("Use StringFormat property on bindings. Use LinearConverter to scale  variables")]
    [ValueConversion(typeof(double), typeof(string))]
    public class DoubleToStringConverter : IValueConverter
    {
        /// <summary>
        /// Gets or sets the number format applied as part of a String.Format method.
        /// </summary>
        public string NumberFormat { get; set; }
        /// <summary>
        /// Gets or sets a string being added to the end of the string format.
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// A scaling factor; the value is multiplied with this factor.
        /// </summary>
        public double Factor { get; set; }

        /// <summary>
        /// Formatted result returned when value is null e.g. "--" or "NA"
        /// </summary>
        public string NullValue { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DoubleToStringConverter"/> class.
        /// </summary>
        public DoubleToStringConverter()
        {
            Factor = 1;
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
            if (value == null)
            {
                if (NullValue != null)
                    return NullValue;
            }

            double temp = System.Convert.ToDouble(value);
            temp *= Factor;
            return string.Format("{0}{1}",
                String.IsNullOrEmpty(NumberFormat) ? temp.ToString(culture) : temp.ToString(NumberFormat, culture),
                String.IsNullOrEmpty(Unit) ? "" : Unit);
        }

        /// <summary>
        /// Converts a string to a double.
        /// </summary>
        /// <param name="value">The formatted string.</param>
        /// <param name="targetType">The string double.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">The .Net format culture.</param>
        /// <returns>The double value.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string txt = (string)value;
            if (!String.IsNullOrEmpty(Unit) && txt.EndsWith(Unit))
            {
                txt = txt.Substring(0, txt.Length - Unit.Length);
            }
            double res;
            if (Double.TryParse(txt, System.Globalization.NumberStyles.AllowExponent |
                                     System.Globalization.NumberStyles.AllowDecimalPoint |
                                     System.Globalization.NumberStyles.AllowLeadingWhite |
                                     System.Globalization.NumberStyles.AllowLeadingSign |
                                     System.Globalization.NumberStyles.AllowTrailingWhite |
                                     System.Globalization.NumberStyles.AllowThousands, 
                                     culture,out res))
            {
                return res/Factor;
            }
            return DependencyProperty.UnsetValue;
        }
    }
}
