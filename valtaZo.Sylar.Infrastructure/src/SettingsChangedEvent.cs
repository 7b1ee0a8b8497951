/*
 * Prism aggregator event announcing a settings change; the payload carries only the publishing
 * object.
 */
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Infrastructure
{
    public class SettingsChangedEventArgs
    {
        public object Sender { get; set; }
    }

    public class SettingsChangedEvent : CompositePresentationEvent<SettingsChangedEventArgs>
    {
    }
}
