/*
 * Prism event for a failed query; its payload holds the publisher, the exception and a
 * SessionToken, each set once by the constructor and read-only afterwards.
 */
using System;
using Microsoft.Practices.Prism.Events;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class QueryFailedEvent : CompositePresentationEvent<QueryFailedEventArgs>
    {
    }

    public class QueryFailedEventArgs
    {
        public QueryFailedEventArgs(object sender, Exception exception, SessionToken token)
        {
            this.Sender = sender;
            this.Error = exception;
            this.Token = token;
        }

        public object Sender { get; }

        public Exception Error { get; }

        public SessionToken Token { get; }
    }
}
