/*
 * Passes template selection straight to the base DataTemplateSelector without choosing any
 * template of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards
{
    public class TickerViewTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            return base.SelectTemplate(item, container);
        }
    }
}
