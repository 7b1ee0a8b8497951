/*
 * Prism event carrying a payload with just a read-only Sender, set in the constructor.
 */
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class SignOutEvent : CompositePresentationEvent<SignOutEventArgs>
    {
    }

    public class SignOutEventArgs
    {
        public SignOutEventArgs(object sender)
        {
            Sender = sender;
        }

        public object Sender { get; }
    }
}
