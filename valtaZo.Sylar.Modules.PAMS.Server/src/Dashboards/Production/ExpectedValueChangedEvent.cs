/*
 * Prism events: one carries a device together with its new expected rate to subscribers, and the
 * other carries plain EventArgs to signal a chart refresh.
 */
using System;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
	public class ExpectedValueChangedEvent : CompositePresentationEvent<ExpectedValueChangedEventArgs>
    {

    }


    public class ExpectedValueChangedEventArgs
    {
        public Device Device { get; set; }
        public double NewRate { get; set; }
    }


    public class RefreshChartsEvent : CompositePresentationEvent<EventArgs>
    {

    }
}
