/*
 * Converter that gives each name a brush from an application-wide brush array, so the same name
 * maps to the same brush within a run.
 */
namespace valtaZo.Sylar.Common
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;
    using valtaZo.Sylar.Infrastructure;

    [ValueConversion(typeof (string), typeof (SolidColorBrush))]
    public class NameToBrushConverter : IValueConverter
    {
        public NameToBrushConverter()
        {
            // FindResource throws if the key is missing, and a resource of another type leaves
            // BrushArray null.
            BrushArray = Application.Current.FindResource(Infrastructure.ResourceKeys.UnitBrushArrayKey) as Brush[];
        }

        public Brush[] BrushArray { get; set; }

        public Brush GetBrush(string name)
        {
            // The absolute hash code modulo the array length gives an index from 0 to Length - 1.
            return BrushArray[Math.Abs(name.GetHashCode())%BrushArray.Length];
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                return DependencyProperty.UnsetValue;
            }

            var name = value as string;
            return GetBrush(name);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new NotSupportedException();
        }
    }
}
