/*
 * Declares a Prism event whose payload names the device whose events should be shown.
 */
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    public class ShowEventsEvent : CompositePresentationEvent<ShowEventsEventArgs>
    { }

    public class ShowEventsEventArgs
    { public Device Device { get; set; } }
}
