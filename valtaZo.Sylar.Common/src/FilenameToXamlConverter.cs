using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace valtaZo.Sylar.Common
{
    /// <summary>
    /// Converts a filename to a UI element.
    /// Only xaml files are supported.
    /// </summary>
    [ValueConversion(typeof(double), typeof(string))]
    public class FilenameToXamlConverter : IValueConverter
    {
        /// <summary>
        /// Gets or sets a value that should be returned if the value is null.
        /// </summary>
        public string DefaultFilename { get; set; }

        /// <summary>
        /// Loads the UI element from the given relative xaml filename.
        /// </summary>
        /// <param name="value">The filename.</param>
        /// <param name="targetType">Not used.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>The loaded UI element.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string txt = value as string;
            if (string.IsNullOrEmpty(txt))
                txt = DefaultFilename;
            return Application.LoadComponent(new Uri(txt, UriKind.Relative));
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        /// <param name="value">Not used.</param>
        /// <param name="targetType">Not used.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>Nothing; always throws.</returns>
        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
