/*
 * Converts a bound OperatorMessage into the name of the device it was sent to, or failing that the
 * device it came from, for one-way WPF bindings.
 */
using valtaZo.Sylar.Modules.PAMS.Server;
using System;
using System.Globalization;
using System.Windows.Data;

namespace valtaZo.Sylar.Modules.PAMS.Messaging
{
    [ValueConversion(typeof(OperatorMessage), typeof(string))]
    public class OperatorMessageToDeviceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            OperatorMessage message = value as OperatorMessage;
            if (message != null)
            {
                // The destination wins when both devices are set, so such a message shows the
                // destination's name.
                if (message.DestinationDevice != null)
                {
                    return message.DestinationDevice.Name;
                }
                else if(message.SourceDevice != null)
                {
                    return message.SourceDevice.Name;
                }
            }
            // Non-message values, and messages with neither device, pass through unchanged.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Two-way bindings through this converter throw.
            throw new NotSupportedException();
        }
    }
}
