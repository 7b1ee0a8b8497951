/*
 * Adapts a WPF DispatcherTimer to ISchedulerService, so Tick runs on the dispatcher thread that
 * created the service.
 */
using System;
using System.Windows.Threading;

namespace valtaZo.Sylar.Common
{
    /// <summary>
    /// An <see cref="ISchedulerService"/> ticking on the UI thread.
    /// </summary>
    public class DispatcherSchedulerService : ISchedulerService
    {
        private readonly DispatcherTimer _timer = new DispatcherTimer();

        public DispatcherSchedulerService()
        {
            // Re-raised with this service as sender, so handlers never see the inner timer.
            _timer.Tick += (s, e) => Tick?.Invoke(this, e);
        }

        public TimeSpan MinInterval => TimeSpan.Zero;

        /// <summary>
        /// The largest interval DispatcherTimer accepts, int.MaxValue milliseconds.
        /// </summary>
        public TimeSpan MaxInterval => TimeSpan.FromMilliseconds(int.MaxValue);

        public TimeSpan Interval { get => _timer.Interval; set => _timer.Interval = value; }

        public bool IsEnabled { get => _timer.IsEnabled; set => _timer.IsEnabled = value; }

        public void Start() => _timer.Start();

        public void Stop() => _timer.Stop();

        public event EventHandler Tick;
    }
}
