/*
 * Tells bindings when Root's maximum display time may have changed. While the view is loaded it
 * raises the UtcDisplayTime notification on each replay time change, on each time mode change and
 * once a second. ViewLoaded and ViewUnloaded must come in pairs, because each load adds handlers
 * to the shared Root.
 */
using System;
using System.Windows.Threading;
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Common
{
    /// <summary>
    /// The time the views show (Root.MaximumUtcDisplayTime): it follows the replay time and the time
    /// mode, and ticks each second while loaded.
    /// </summary>
    public class DisplayTimeViewModel : NotificationObject
    {
        private readonly DispatcherTimer _clock = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };

        public DisplayTimeViewModel()
        {
            // The clock only raises the notification; bindings then read the value from Root
            // again.
            _clock.Tick += Root_DisplayTimeChanged;
        }

        public DateTime UtcDisplayTime => Root.Instance.MaximumUtcDisplayTime;

        public virtual void ViewLoaded()
        {
            Root.Instance.ReplayTimeChanged += Root_DisplayTimeChanged;
            Root.Instance.TimeModeChanged += Root_DisplayTimeChanged;
            _clock.Start();
        }

        public virtual void ViewUnloaded()
        {
            Root.Instance.ReplayTimeChanged -= Root_DisplayTimeChanged;
            Root.Instance.TimeModeChanged -= Root_DisplayTimeChanged;
            _clock.Stop();
        }

        protected virtual void OnDisplayTimeChanged() => RaisePropertyChanged(nameof(UtcDisplayTime));

        private void Root_DisplayTimeChanged(object sender, EventArgs e) => OnDisplayTimeChanged();
    }
}
