/*
 * Picks a colour brush for a loader id in WPF multi-bindings. It chooses from either a waste
 * palette or a material palette, both fetched from application resources when the converter is
 * constructed. The first bound value is the id, and the optional second value says whether the
 * material is waste. The id modulo the chosen palette's length selects the brush.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager
{
  [ValueConversion(typeof(string), typeof(SolidColorBrush))]
  public class LoaderIdAndWasteToBrushConverter : IMultiValueConverter
  {
    public LoaderIdAndWasteToBrushConverter()
    {
      MaterialBrushArray = Application.Current.FindResource(valtaZo.Sylar.Infrastructure.ResourceKeys.MaterialBrushArrayKey) as Brush[];
      WasteBrushArray = Application.Current.FindResource(valtaZo.Sylar.Infrastructure.ResourceKeys.WasteBrushArrayKey) as Brush[];
    }

    public Brush GetBrush(long id, bool isWaste)
    {
      if (isWaste)
      {
        // For example, id 13 with a five-brush palette selects index 3, and id 5 wraps to index 0.
        return WasteBrushArray[id % WasteBrushArray.Length];
      }
      else
      {
        return MaterialBrushArray[id % MaterialBrushArray.Length];
      }
    }

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      // Unset or null inputs, and any conversion failure below, give UnsetValue so the binding
      // falls back instead of throwing.
      if (values == null || values.Length < 1 || MultiValueConverterHelper.HasUnsetOrNullValues(values))
      {
        return DependencyProperty.UnsetValue;
      }
      try
      {
        long id = System.Convert.ToInt64(values[0]);
        bool isWaste = false;
        // When only one value is bound, isWaste stays false and the material palette is used.
        if (values.Length > 1)
        {
          isWaste = System.Convert.ToBoolean(values[1]);
        }
        return GetBrush(id, isWaste);
      }
      catch
      {
        return DependencyProperty.UnsetValue;
      }
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new System.NotSupportedException();
    }

    // Properties

    public Brush[] MaterialBrushArray { get; set; }
    public Brush[] WasteBrushArray { get; set; }

  }
}
