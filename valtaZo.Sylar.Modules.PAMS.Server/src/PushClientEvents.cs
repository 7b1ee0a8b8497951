/*
 * Prism event reporting a push data connection state, with a settable Sender and an IsConnected
 * flag as payload.
 */
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class PushDataConnectionStateChangedEventArgs
    {
        public object Sender { get; set; }

        public bool IsConnected { get; set; }
    }

    public class PushDataConnectionStateChangedEvent : CompositePresentationEvent<PushDataConnectionStateChangedEventArgs>
    {
    }
}
