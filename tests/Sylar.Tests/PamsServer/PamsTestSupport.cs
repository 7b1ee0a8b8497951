using System;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Threading;
using valtaZo.Sylar.Infrastructure;

namespace Sylar.Tests.PamsServer
{
    /// <summary>What the PAMS tests share: a dispatcher to run the pollers on, and a status service that keeps nothing.</summary>
    internal static class PamsTestSupport
    {
        /// <summary>A loopback port that nothing listens on, for a stand-in server.</summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public static void Pump(Func<bool> done)
        {
            var frame = new DispatcherFrame();
            var deadline = DateTime.UtcNow.AddSeconds(20);
            var check = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(20) };
            check.Tick += (s, e) => { if (done() || DateTime.UtcNow > deadline) frame.Continue = false; };
            check.Start();
            Dispatcher.PushFrame(frame);
            check.Stop();
        }

        /// <summary>Posts completions to this thread's dispatcher (Mono's WindowsBase lacks DispatcherSynchronizationContext).</summary>
        internal sealed class DispatcherContext : SynchronizationContext
        {
            private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;
            public override void Post(SendOrPostCallback callback, object state) => _dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() => callback(state)));
        }

        internal sealed class Statuses : IStatusService
        {
            public Status PushStatus(object owner) => new Status(owner);
            public Status PushStatus(string message, object owner) => new Status(owner) { Message = message };
            public void PushStatus(Status status) { }
            public Status TopStatus => null;
            public string Epilog => null;
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
        }
    }
}
