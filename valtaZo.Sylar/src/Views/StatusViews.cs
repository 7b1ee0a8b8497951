/*
 * Builds status bar text blocks that subscribe to a source when loaded, unsubscribe when unloaded
 * and recompute their text whenever that source signals. The base class fixes this order: Loaded
 * calls Register and then Refresh, and Unloaded calls Unregister. The active-site base class
 * additionally follows property changes of whichever site is currently active. Each concrete class
 * only supplies its source and its text.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Views
{
    /// <summary>
    /// A status bar text that is refreshed while it is loaded.
    /// </summary>
    internal abstract class StatusTextView : TextBlock
    {
        protected StatusTextView()
        {
            Margin = new Thickness(8, 0, 0, 0);
            Loaded += (s, e) => { Register(); Refresh(); };
            Unloaded += (s, e) => Unregister();
        }

        protected abstract void Register();

        protected abstract void Unregister();

        protected abstract string GetText();

        /// <summary>
        /// The optional parameters let this serve both as an event handler and as a plain call.
        /// </summary>
        protected void Refresh(object sender = null, EventArgs e = null)
        {
            // The text is computed later on the dispatcher thread, so it reflects the state at
            // dispatch time, and events raised off the UI thread can still update it.
            Dispatcher.BeginInvoke(new Action(() => Text = GetText()));
        }
    }

    /// <summary>
    /// Status texts about the active site: a change of the site or of one of its properties refreshes them.
    /// </summary>
    internal abstract class ActiveSiteStatusView : StatusTextView
    {
        private Site _site;

        protected override void Register()
        {
            Root.Instance.ActiveSiteChanged += Root_ActiveSiteChanged;
            // Calling the handler directly attaches to the site that is already active and shows
            // its text without waiting for a change.
            Root_ActiveSiteChanged(null, null);
        }

        protected override void Unregister()
        {
            Root.Instance.ActiveSiteChanged -= Root_ActiveSiteChanged;
            if (_site != null)
                _site.PropertyChanged -= Site_PropertyChanged;
        }

        private void Root_ActiveSiteChanged(object sender, EventArgs e)
        {
            // The handler detaches from the previous site before switching, so that changes to a
            // site that is no longer active stop refreshing this text.
            if (_site != null)
                _site.PropertyChanged -= Site_PropertyChanged;
            _site = Root.Instance.ActiveSite;
            if (_site != null)
                _site.PropertyChanged += Site_PropertyChanged;
            Refresh();
        }

        private void Site_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Refresh();
        }
    }

    internal class SiteStatusView : ActiveSiteStatusView
    {
        /// <summary>
        /// With no active site, the null-conditional leaves just "Site: ".
        /// </summary>
        protected override string GetText() => "Site: " + Root.Instance.ActiveSite?.Name;
    }

    internal class TimeZoneStatusView : ActiveSiteStatusView
    {
        protected override string GetText() => Root.Instance.ActiveSite?.TimeZone?.DisplayName;
    }

    internal class SridStatusView : StatusTextView
    {
        protected override void Register() => Root.Instance.MainMap.SrsChanged += Refresh;

        protected override void Unregister() => Root.Instance.MainMap.SrsChanged -= Refresh;

        /// <summary>
        /// With no SRS, this shows just "SRID: ".
        /// </summary>
        protected override string GetText() => "SRID: " + Root.Instance.MainMap.Srs?.Srid;
    }

    internal class TimeSpanServiceStatusView : StatusTextView
    {
        private readonly ITimeSpanService _timeSpanService;

        public TimeSpanServiceStatusView(ITimeSpanService timeSpanService)
        {
            _timeSpanService = timeSpanService;
        }

        protected override void Register() => _timeSpanService.Changed += Refresh;

        protected override void Unregister() => _timeSpanService.Changed -= Refresh;

        protected override string GetText()
        {
            var timeZone = Root.Instance.ActiveSite.TimeZone ?? TimeZoneInfo.Local;
            // If either the start or the end time is missing, "No shift" is shown.
            if (!_timeSpanService.TryGetUtcStartTime(out var start) || !_timeSpanService.TryGetUtcEndTime(out var end))
                return "No shift";
            var shift = _timeSpanService.TryGetCurrentShift();
            // Shows the current shift's name and a space when there is one, then start and end
            // converted from UTC to the site's time zone (or the local zone) in short general
            // format, joined by " - ".
            return (shift != null ? shift.Name + " " : "") + TimeZoneInfo.ConvertTimeFromUtc(start, timeZone).ToString("g") + " - " +
                   TimeZoneInfo.ConvertTimeFromUtc(end, timeZone).ToString("g");
        }
    }
}
