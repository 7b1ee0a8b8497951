/*
 * Lets a WPF binding show a layer presenter by casting the bound value to ILayerPresenter and
 * returning its View when that View is a UserControl, or null otherwise; converting back always
 * throws NotSupportedException.
 */
using System.Windows.Controls;
using System.Windows.Data;
using System;
using valtaZo.Sylar.SiteMap.Infrastructure;

namespace valtaZo.Sylar.Modules.SiteMap
{
    [ValueConversion(typeof(ILayerPresenter), typeof(UserControl))]
    public class LayerPresenterToUserControlConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ((ILayerPresenter)value).View as UserControl;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
