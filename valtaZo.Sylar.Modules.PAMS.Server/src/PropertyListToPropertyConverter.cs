using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Property = valtaZo.PAMS.DataAccess.EntityProperty;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    [ValueConversion(typeof(int), typeof(string))]
    public class PropertyListToPropertyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return DependencyProperty.UnsetValue;
            }

            if (!(value is IList<Property>))
            {
                return value;
            }

            var list = value as ICollection<Property>;
            var id = (long)parameter;

            var retVal = list.FirstOrDefault(p => p.PropertyId == id);

            // Instead of returning null we return an empty Property which is then added to the list
            // in case we write a value. This way we don't create unecessary operators in servcies.
            if (retVal == null)
            {
                retVal = new Property() { PropertyId = id };
                list.Add(retVal);
            }

            return retVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
