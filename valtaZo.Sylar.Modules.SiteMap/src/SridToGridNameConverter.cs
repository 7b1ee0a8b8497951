/*
 * Converts a numeric SRID into its grid name for display. The conversion works one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.SiteMap
{
    /// <summary>
    /// Shows an SRID as the name of its map grid.
    /// </summary>
    [ValueConversion(typeof(long), typeof(string))]
    public class SridToGridNameConverter : IValueConverter
    {
        /// <summary>
        /// Must be set, usually from XAML, before names can be looked up. Until then every value
        /// falls back to its text.
        /// </summary>
        public ICoordinateTransformService CoordinateTransformService { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed long is looked up. A boxed int such as 31, an SRID the service does not
            // know, or a missing service all fall back to the value's own text, for example "31".
            var srs = value is long srid ? CoordinateTransformService?.GetSpatialReferenceSystem(srid) : null;
            return srs != null ? CoordinateTransformService.GetName(srs) : System.Convert.ToString(value, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter works one way only, so bindings that use it cannot write back.
            throw new NotSupportedException();
        }
    }
}
