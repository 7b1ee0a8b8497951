/*
 * Turns a numeric code into a descriptive label by using it as an index into a fixed string table,
 * and turns a label back into its index.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    [ValueConversion(typeof(byte), typeof(string))]
    public class FmiToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return DependencyProperty.UnsetValue;
            }

            try
            {
                // Any numeric type or numeric string converts here; a code outside 0 to 31, or
                // text that is not a number, throws and is caught, and the input is returned
                // unchanged.
                var fmiValue = System.Convert.ToInt32(value);
                return g_htFMIs[fmiValue];
            }
            catch
            {
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is string))
            {
                return value;
            }

            var json = (string)value;
            // IndexOf gives -1 for text not in the table and the first match for a repeated label,
            // so "Unknown Fault" always maps back to 22.
            return Array.IndexOf(g_htFMIs, json);
        }

        /// <summary>
        /// Table position is the code: 0 is the first label, 31 the last.
        /// </summary>
        private static readonly string[] g_htFMIs =
        {
            "High - Most Severe (3)",
            "Low - Most Severe (3)",
            "Erratic, Intermittent, or Incorrect",
            "Voltage Above Normal",
            "Voltage Below Normal",
            "Current Below Normal",
            "Current Above Normal",
            "Not Responding Properly",
            "Abnormal Frequency, Pulse Width, or Period",
            "Abnormal Update Rate",
            "Abnormal Rate of Change",
            "Other Failure Mode",
            "Failure",
            "Out of Calibration",
            "Special Instruction",
            "High - Least Severe (1)",
            "High - Moderate Severity (2)",
            "Low - Least Severe (1)",
            "Low - Moderate Severity (2)",
            "Data Error",
            "Data Drifted High",
            "Data Drifted Low",
            "Unknown Fault",
            "Unknown Fault",
            "Unknown Fault",
            "Unknown Fault",
            "Unknown Fault",
            "Unknown Fault",
            "Unknown Fault",
            "Unknown Fault",
            "Unknown Fault",
            "Condition Exists"
        };
    }
}
