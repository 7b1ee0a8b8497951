/*
 * Chooses a tooltip template for an event by its runtime type first and its event code second.
 * Non-Event items get null. The two Proximiti incident types get their own templates whatever
 * their code. Other events with the speed-limit code get SpeedLimitTemplate, and all the rest get
 * DefaultTemplate. Any template property left unset is returned as null.
 */
using System.Windows;
using System.Windows.Controls;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class EventToolTipTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DefaultTemplate { get; set; }
        public DataTemplate SpeedLimitTemplate { get; set; }
        public DataTemplate ProximitiGpsTemplate { get; set; }
        public DataTemplate ProximitiRadarTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var event1 = item as Event;
            if (event1 == null)
                return null;
			// Testing the most specific cases of the collision agorithm first
            if (event1 is ProximitiGpsIncident)
            {
                return ProximitiGpsTemplate;
            }
            if (event1 is ProximitiRadarIncident)
            {
                return ProximitiRadarTemplate;
            }

            // Speed limit event code
            if (event1.EventCodeInfo != null && event1.EventCodeInfo.EventCode ==
                805306369)
            {
                // A missing EventCodeInfo skips this branch and gets the default template.
                return SpeedLimitTemplate;
            }

            return DefaultTemplate;
        }
    }
}
