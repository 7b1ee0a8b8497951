/*
 * Turns a grid group into a label counting its enabled truck load cycles, "1 Cycle" for one and "N
 * Cycles" otherwise, and returns an empty string for non-group values or groups with no enabled
 * cycles.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using valtaZo.Sylar.Modules.PAMS.Server;
using Xceed.Wpf.DataGrid;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager
{
  public class GroupLoadCountConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value is Group)
      {
        // Disabled cycles are left out here because the disabled-count converter reports them
        // separately.
        var count = (value as Group).GetItems().Count(lc => lc is TruckLoadCycle && ((TruckLoadCycle)lc).IsEnabled == true);
        if (count > 0)
        {
          if (count == 1)
          {
            return "1 Cycle";
          }
          return string.Format("{0} Cycles", count);
        }
        return "";
      }

      return "";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
