/*
 * Turns a bound file path into its display form by dropping a trailing .gz in any letter case, so
 * "site.tp3.gz" shows as "site.tp3". A non-string value trips a debug assertion and yields
 * UnsetValue, and converting back is not supported.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Data;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
  public class DesignFileNameConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value is string filePath)
      {
        // Remove the ".gz" extension for compressed files
        var extension = Path.GetExtension(filePath).ToLower();
        if (extension == ".gz")
          filePath = filePath.Remove(filePath.Length - 3);
        return filePath;
      }

      Debug.Assert(false);
      return System.Windows.DependencyProperty.UnsetValue;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
