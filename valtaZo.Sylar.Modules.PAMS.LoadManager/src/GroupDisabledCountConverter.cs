/*
 * Turns a grid group into a label counting its disabled truck load cycles, such as "3 Disabled"
 * (the word is not pluralised), for WPF binding; any other value, or a group with none disabled,
 * gives an empty string.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using valtaZo.Sylar.Modules.PAMS.Server;
using Xceed.Wpf.DataGrid;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager
{
  public class GroupDisabledCountConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value is Group)
      {
        // Items that are not TruckLoadCycle are skipped, so a group holding mixed items counts
        // only its cycles.
        var count = (value as Group).GetItems().Count(lc => lc is TruckLoadCycle && ((TruckLoadCycle)lc).IsEnabled == false);
        if (count > 0)
        {
          return string.Format("{0} Disabled", count);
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
