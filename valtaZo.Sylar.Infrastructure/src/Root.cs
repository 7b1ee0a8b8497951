/*
 * The application's model root: the sites with the active one, the main map, the time state (live or
 * replay, the replay time) and the highlighted object, plus the process-wide LAN, demo and debug
 * flags. Every change raises its own event and PropertyChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace valtaZo.Sylar.Infrastructure
{
    public class Root : INotifyPropertyChanged
    {
        /// <summary>
        /// The shared model root that static members such as ActiveTimeZone read the active site
        /// from.
        /// </summary>
        public static Root Instance { get; } = new Root();

        /// <summary>
        /// These process-wide flags are static, so they hold for the whole process and not per Root
        /// object.
        /// </summary>
        public static bool IsLanMode { get; set; }
        public static bool IsDemoMode { get; set; }
        public static bool IsDebugMode { get; set; }

        /// <summary>
        /// The demo clock keeps two values: the demo start time, and the real UTC moment that start
        /// was set.
        /// </summary>
        private static DateTime _demoTime;
        private static DateTime _demoTimeSetAt;

        /// <summary>
        /// The demo clock's start; it runs on from the moment it is set.
        /// </summary>
        public static DateTime DemoTime
        {
            get { return _demoTime; }
            set
            {
                // Both fields are set together so that UtcNow can add the real time elapsed since
                // this assignment.
                _demoTime = value;
                _demoTimeSetAt = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// In demo mode the clock runs from DemoTime at real speed. For example, DemoTime set to
        /// 08:00 at real 14:00 gives 08:05 at real 14:05. If DemoTime was never set, both fields
        /// are DateTime.MinValue and the sum equals the real time.
        /// </summary>
        public static DateTime UtcNow => IsDemoMode ? _demoTime + (DateTime.UtcNow - _demoTimeSetAt) : DateTime.UtcNow;

        /// <summary>
        /// Falls back to the machine's local zone when there is no active site or the site's
        /// TimeZone is null.
        /// </summary>
        public static TimeZoneInfo ActiveTimeZone => Instance.ActiveSite?.TimeZone ?? TimeZoneInfo.Local;

        private Site _activeSite;
        private Map _mainMap;
        private TimeMode _timeMode = TimeMode.Present;
        private DateTime _utcReplayTime;
        private object _highlightedObject;

        public ObservableCollection<Site> Sites { get; } = new ObservableCollection<Site>();

        public string LocalDataPath { get; set; }

        public Site ActiveSite
        {
            get { return _activeSite; }
            set
            {
                // ActiveSiteChanging fires before the field changes and carries both sites, so
                // handlers still read the old site from ActiveSite. PropertyChanged and
                // ActiveSiteChanged follow once the new site is in place.
                if (value == _activeSite) return;
                ActiveSiteChanging?.Invoke(this, new ActiveSiteChangingEventArgs { OldSite = _activeSite, NewSite = value });
                _activeSite = value;
                OnPropertyChanged(nameof(ActiveSite));
                ActiveSiteChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public Map MainMap
        {
            get { return _mainMap; }
            set
            {
                // Only PropertyChanged is raised here; MainMap has no dedicated change event.
                if (value == _mainMap) return;
                _mainMap = value;
                OnPropertyChanged(nameof(MainMap));
            }
        }

        public TimeMode TimeMode
        {
            get { return _timeMode; }
            set
            {
                if (value == _timeMode) return;
                // Handlers of TimeModeChanging still see the old mode in the field as well as in
                // the args.
                TimeModeChanging?.Invoke(this, new TimeModeChangingEventArgs { OldTimeMode = _timeMode });
                _timeMode = value;
                OnPropertyChanged(nameof(TimeMode));
                // MaximumUtcDisplayTime depends on TimeMode, so bindings to it are notified too.
                OnPropertyChanged(nameof(MaximumUtcDisplayTime));
                TimeModeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public DateTime UtcReplayTime
        {
            get { return _utcReplayTime; }
            set
            {
                if (value == _utcReplayTime) return;
                _utcReplayTime = value;
                OnPropertyChanged(nameof(UtcReplayTime));
                // MaximumUtcDisplayTime is notified only when the mode or the replay time changes,
                // never as the clock advances in present mode.
                OnPropertyChanged(nameof(MaximumUtcDisplayTime));
                ReplayTimeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The latest time whose data is shown: the replay time in replay, otherwise now.
        /// </summary>
        public DateTime MaximumUtcDisplayTime => TimeMode == TimeMode.Past ? UtcReplayTime : UtcNow;

        public object HighlightedObject
        {
            get { return _highlightedObject; }
            set
            {
                // The check uses reference identity, so an equal but distinct object still counts
                // as a change. The old value is captured before the overwrite so the event can
                // carry both objects.
                if (ReferenceEquals(value, _highlightedObject)) return;
                var old = _highlightedObject;
                _highlightedObject = value;
                OnPropertyChanged(nameof(HighlightedObject));
                HighlightedObjectChanged?.Invoke(this, new HighlightedObjectChangedEventArgs { OldObject = old, NewObject = value });
            }
        }

        public event EventHandler<ActiveSiteChangingEventArgs> ActiveSiteChanging;
        public event EventHandler ActiveSiteChanged;
        public event EventHandler<TimeModeChangingEventArgs> TimeModeChanging;
        public event EventHandler TimeModeChanged;
        public event EventHandler ReplayTimeChanged;
        public event EventHandler<HighlightedObjectChangedEventArgs> HighlightedObjectChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }

    /// <summary>
    /// NewSite is the value about to be assigned and may be null.
    /// </summary>
    public class ActiveSiteChangingEventArgs : EventArgs
    {
        public Site OldSite { get; set; }
        public Site NewSite { get; set; }
    }

    public class TimeModeChangingEventArgs : EventArgs
    {
        public TimeMode OldTimeMode { get; set; }
    }

    public class HighlightedObjectChangedEventArgs : EventArgs
    {
        public object OldObject { get; set; }
        public object NewObject { get; set; }
    }
}
