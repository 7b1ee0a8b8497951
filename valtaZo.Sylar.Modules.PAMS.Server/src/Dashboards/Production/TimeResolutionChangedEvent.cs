/*
 * Prism aggregator event that carries PropertyChangedEventArgs for a change of time resolution.
 */
using System.ComponentModel;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    public class TimeResolutionChangedEvent : CompositePresentationEvent<PropertyChangedEventArgs>
    {
    }
}
