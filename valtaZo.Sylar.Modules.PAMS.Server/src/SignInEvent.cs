/*
 * Prism event whose payload holds only the read-only Sender given to its constructor.
 */
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class SignInEvent : CompositePresentationEvent<SignInEventArgs>
    {
    }

    public class SignInEventArgs
    {
        public SignInEventArgs(object sender)
        {
            Sender = sender;
        }

        public object Sender { get; }
    }
}
