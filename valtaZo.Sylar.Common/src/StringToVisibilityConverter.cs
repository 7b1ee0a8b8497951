/*
 * Presets the inherited NullOrEmptyValue to Visibility.Collapsed and DefaultValue to
 * Visibility.Visible.
 */
namespace valtaZo.Sylar.Common
{
    using System.Windows;
    using System.Windows.Data;

    [ValueConversion(typeof (string), typeof (Visibility))]
    public class StringToVisibilityConverter : StringToObjectConverter
    {
        public StringToVisibilityConverter()
        {
            NullOrEmptyValue = Visibility.Collapsed;
            DefaultValue = Visibility.Visible;
        }
    }
}
