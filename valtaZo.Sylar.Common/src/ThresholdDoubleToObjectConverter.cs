/*
 * Picks one of three objects by comparing a numeric value with the thresholds, from the third
 * down.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace valtaZo.Sylar.Common
{
    /// <summary>
    /// Converts a number to the object of the highest threshold it reaches (Threshold1 &lt; 2 &lt; 3), or
    /// DefaultObject below Threshold1.
    /// </summary>
    public class ThresholdDoubleToObjectConverter : IValueConverter
    {
        public double Threshold1 { get; set; }
        public double Threshold2 { get; set; }
        public double Threshold3 { get; set; }
        public object Object1 { get; set; }
        public object Object2 { get; set; }
        public object Object3 { get; set; }
        public object DefaultObject { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Input is converted with the invariant culture, so the string "2.5" parses with a dot
            // whatever the UI culture is.
            var number = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            // With thresholds 10, 20 and 30, the value 25 gives Object2, 30 gives Object3 and 5
            // gives DefaultObject.
            return number >= Threshold3 ? Object3 : number >= Threshold2 ? Object2 : number >= Threshold1 ? Object1 : DefaultObject;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
