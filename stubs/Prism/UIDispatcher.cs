// Stand-in for Prism 4: the WPF application dispatcher as a synchronisation context, used only when no
// UI context was captured (kept apart so that the events load no WPF assembly until it is needed).
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace Microsoft.Practices.Prism.Events
{
    internal static class UIDispatcher
    {
        public static SynchronizationContext Context()
        {
            var dispatcher = Application.Current?.Dispatcher;
            return dispatcher == null ? null : new DispatcherSynchronizationContext(dispatcher);
        }
    }
}
