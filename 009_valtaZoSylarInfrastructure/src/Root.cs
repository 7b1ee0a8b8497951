using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace valtaZo.Sylar.Infrastructure
{
    /// <summary>
    /// The program's model root: the sites and the active one, the main map, the time mode (live or replay) and the
    /// replay time, the highlighted object, and the start-up flags. One instance, shared through Unity.
    /// </summary>
    public class Root : INotifyPropertyChanged
    {
        private static readonly DateTime ProcessStartUtc = DateTime.UtcNow;
        private Site _activeSite;
        private TimeMode _timeMode = TimeMode.Present;
        private DateTime _utcReplayTime;
        private DateTime _maximumUtcDisplayTime;
        private object _highlightedObject;
        private Map _mainMap;

        public static Root Instance { get; } = new Root();

        public static bool IsLanMode { get; set; }

        public static bool IsDemoMode { get; set; }

        public static bool IsDebugMode { get; set; }

        public static DateTime DemoTime { get; set; }

        /// <summary>The current UTC time; in demo mode the demo time running on from the program's start.</summary>
        public static DateTime UtcNow => IsDemoMode ? DemoTime + (DateTime.UtcNow - ProcessStartUtc) : DateTime.UtcNow;

        public static TimeZoneInfo ActiveTimeZone => Instance.ActiveSite?.TimeZone ?? TimeZoneInfo.Local;

        public ObservableCollection<Site> Sites { get; } = new ObservableCollection<Site>();

        public string LocalDataPath { get; set; }

        public Site ActiveSite
        {
            get { return _activeSite; }
            set
            {
                if (_activeSite == value) return;
                var oldSite = _activeSite;
                ActiveSiteChanging?.Invoke(this, new ActiveSiteChangingEventArgs { OldSite = oldSite, NewSite = value });
                _activeSite = value;
                ActiveSiteChanged?.Invoke(this, EventArgs.Empty);
                RaisePropertyChanged(nameof(ActiveSite));
            }
        }

        public Map MainMap
        {
            get { return _mainMap; }
            set { _mainMap = value; RaisePropertyChanged(nameof(MainMap)); }
        }

        public TimeMode TimeMode
        {
            get { return _timeMode; }
            set
            {
                if (_timeMode == value) return;
                TimeModeChanging?.Invoke(this, new TimeModeChangingEventArgs { OldTimeMode = _timeMode });
                _timeMode = value;
                TimeModeChanged?.Invoke(this, EventArgs.Empty);
                RaisePropertyChanged(nameof(TimeMode));
            }
        }

        public DateTime UtcReplayTime
        {
            get { return _utcReplayTime; }
            set
            {
                if (_utcReplayTime == value) return;
                _utcReplayTime = value;
                ReplayTimeChanged?.Invoke(this, EventArgs.Empty);
                RaisePropertyChanged(nameof(UtcReplayTime));
            }
        }

        public DateTime MaximumUtcDisplayTime
        {
            get { return _maximumUtcDisplayTime; }
            set { _maximumUtcDisplayTime = value; RaisePropertyChanged(nameof(MaximumUtcDisplayTime)); }
        }

        public object HighlightedObject
        {
            get { return _highlightedObject; }
            set
            {
                if (Equals(_highlightedObject, value)) return;
                var old = _highlightedObject;
                _highlightedObject = value;
                HighlightedObjectChanged?.Invoke(this, new HighlightedObjectChangedEventArgs { OldObject = old, NewObject = value });
                RaisePropertyChanged(nameof(HighlightedObject));
            }
        }

        public event EventHandler ActiveSiteChanged;
        public event EventHandler<ActiveSiteChangingEventArgs> ActiveSiteChanging;
        public event EventHandler TimeModeChanged;
        public event EventHandler<TimeModeChangingEventArgs> TimeModeChanging;
        public event EventHandler ReplayTimeChanged;
        public event EventHandler<HighlightedObjectChangedEventArgs> HighlightedObjectChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }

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
