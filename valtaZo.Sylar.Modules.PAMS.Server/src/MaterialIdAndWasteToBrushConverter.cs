/*
 * Picks a stable brush for an id by indexing one of two palettes, material or waste, with the id
 * modulo the palette length. The palettes are loaded from application resources by the constructor
 * and can be replaced through the properties.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    [ValueConversion(typeof(string), typeof(SolidColorBrush))]
    public class MaterialIdAndWasteToBrushConverter : IMultiValueConverter
    {
        private Random random = new Random();

        public MaterialIdAndWasteToBrushConverter()
        {
            // Needs Application.Current with both keys defined, as FindResource throws on a
            // missing key; a resource that is not a Brush array leaves the palette null.
            MaterialBrushArray = Application.Current.FindResource(Infrastructure.ResourceKeys.MaterialBrushArrayKey) as Brush[];
            WasteBrushArray = Application.Current.FindResource(Infrastructure.ResourceKeys.WasteBrushArrayKey) as Brush[];
        }

        public Brush GetBrush(long id, bool isWaste)
        {
            if (isWaste)
            {
                // With 5 waste brushes, id 13 picks index 3; a negative id gives a negative
                // remainder and an empty palette divides by zero, and Convert turns either
                // exception into UnsetValue.
                return WasteBrushArray[id % WasteBrushArray.Length];
            }
            else
            {
                return MaterialBrushArray[id % MaterialBrushArray.Length];
            }
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length < 1 || MultiValueConverterHelper.HasUnsetOrNullValues(values))
            {
                return DependencyProperty.UnsetValue;
            }

            try
            {
                var id = System.Convert.ToInt64(values[0]);
                var isWaste = false;
                // The waste flag is optional; with a single binding the material palette is used.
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
            throw new NotSupportedException();
        }

        public Brush[] MaterialBrushArray { get; set; }

        public Brush[] WasteBrushArray { get; set; }
    }
}
