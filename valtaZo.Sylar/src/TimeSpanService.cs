/*
 * Works out the UTC start and end of the active time span, which is either a full local day or a
 * work shift, and raises Changed whenever those bounds may have moved. The bounds depend on Root's
 * time mode, on the selected date and shift, on the shift list, and on values stored in
 * Settings.Default. In Present mode the span follows the clock, and an alarm is armed at the
 * span's end so that its Ring rolls the span over. In Past mode the alarm is stopped and the span
 * follows the selection. Every change goes through GetTimeSpanChangedArgs, which compares the new
 * bounds with the last ones computed. Dispose removes the handlers that the constructor attaches.
 */
using System;
using System.Linq;

using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Properties;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.ServiceLocation;
using System.ComponentModel;
using valtaZo.Sylar.Views;

namespace valtaZo.Sylar
{
    public class TimeSpanService : ITimeSpanService,
                              IDisposable
    {
        ITimeService _timeService;
        IAlarmClockService _alarmClockService;

        Root _root;

        public TimeSpanService(ITimeService timeService, IAlarmClockService alarmClockService, Root root)
        {
            _timeService = timeService;
            _alarmClockService = alarmClockService;
            _root = root;

            // At this point the shift list is still empty, so _selectedShift below always starts
            // as null until Shifts is assigned. In Past mode GetCurrentUtcDate returns the field
            // itself, so the date begins as default(DateTime).
            RegisterEventHandlers();

            _selectedUtcDate = GetCurrentUtcDate();
            _selectedShift = TryGetCurrentShift();

            _alarmClockService.Ring += _alarmClockServiceRing;

            ResetShiftChangeTimer(); // To set the Timer
        }

        void RegisterEventHandlers()
        {
            _root.TimeModeChanged += Root_Instance_TimeModeChanged;
            Settings.Default.PropertyChanged += Properties_Settings_Default_PropertyChanged;
        }
        void UnregisterEventHandlers()
        {
            _root.TimeModeChanged -= Root_Instance_TimeModeChanged;
            Settings.Default.PropertyChanged -= Properties_Settings_Default_PropertyChanged;
        }

        /// <summary>
        /// Classifies how the span moved relative to the previous call. For a previous span of
        /// 06:00–14:00: 14:00–22:00 gives Forward, the prior day's 22:00–06:00 gives Back, and
        /// 08:00–12:00 gives Shrink. Comparisons against a null previous bound are false, so the
        /// first defined span after construction or after an Undefined result reports Forward.
        /// </summary>
        TimeSpanChangedArgs GetTimeSpanChangedArgs()
        {
            DateTime? utcStartTime = TryGetUtcStartTime();
            DateTime? utcEndTime = TryGetUtcEndTime();

            TimeSpanAction action;

            if (utcStartTime != null && utcEndTime != null)
            {
                if (utcStartTime == _lastUtcStartTime && utcEndTime == _lastUtcEndTime)
                    action = TimeSpanAction.Same;
                else if (utcStartTime < _lastUtcStartTime)
                    action = TimeSpanAction.Back;
                else if (utcStartTime >= _lastUtcStartTime && utcEndTime <= _lastUtcEndTime)
                    action = TimeSpanAction.Shrink;
                else
                    action = TimeSpanAction.Forward;
            }
            else
            {
                action = TimeSpanAction.Undefined;
            }

            // The last bounds are stored even when the result is Undefined, so the next call
            // compares against nulls.
            _lastUtcStartTime = utcStartTime;
            _lastUtcEndTime = utcEndTime;

            return new TimeSpanChangedArgs(action);
        }
        void UpdateSettings()
        {
            OnChanged(GetTimeSpanChangedArgs());
            ResetShiftChangeTimer();
        }
        /// <summary>
        /// In Present mode the alarm is set to fire at the end of the current span. When Shift mode
        /// has no shift covering now, the alarm instead polls one second ahead until a shift
        /// starts. In Past mode the span does not move with the clock, so the alarm is stopped.
        /// </summary>
        void ResetShiftChangeTimer()
        {
            if (_root.TimeMode == TimeMode.Present)
            {
                DateTime limitUtcTime = Mode == TimeSpanMode.Shift && TryGetCurrentShift() == null
                    ? _timeService.UtcNow.AddSeconds(1)
                    : TryGetUtcEndTime().Value;

                try
                {
                    _alarmClockService.Set(limitUtcTime);
                }
                catch (ArgumentOutOfRangeException)
                {
                    // If the alarm clock rejects the computed time, it is retried one second ahead
                    // so that the span is re-evaluated soon.
                    _alarmClockService.Set(_timeService.UtcNow.AddSeconds(1));
                }
            }
            else
            {
                _alarmClockService.Stop();
            }
        }

        protected void OnChanged(TimeSpanChangedArgs e)
        {
            Changed?.Invoke(this, e);
        }
        
        Shift[] _shifts = new Shift[0];
        /// <summary>
        /// The UTC time is converted to the active site's local time. The first shift in array
        /// order that contains it wins, so with overlapping shifts the earlier entry is chosen. The
        /// result is null when no shift matches.
        /// </summary>
        Shift TryGetShiftEnclosingTime(DateTime utcTime)
        {
            DateTime localTime = TimeZoneInfo.ConvertTimeFromUtc(utcTime, _root.ActiveSite.TimeZone);
            return _shifts.FirstOrDefault(s => s.IsInShift(localTime));
        }

        #region Implementation of ITimeSpanService
        public event EventHandler<TimeSpanChangedArgs> Changed;

        public TimeSpanMode Mode
        {
            get
            {
                return Settings.Default.TimeSpanMode;
            }
            set
            {
                if (value != Settings.Default.TimeSpanMode)
                {
                    // Changed is not raised here. The settings handler sees "TimeSpanMode" and
                    // calls UpdateSettings, which raises Changed and resets the alarm.
                    Settings.Default.TimeSpanMode = value; // Raises Settings.Default.PropertyChanged
                }
            }
        }
        public DateTime SelectedUtcDate
        {
            get
            {
                return _selectedUtcDate;
            }
            set
            {
                // In Present mode the bounds come from the clock rather than the selection, so
                // Changed is raised only in Past mode. The alarm is reset in both modes.
                if (value != _selectedUtcDate)
                {
                    _selectedUtcDate = value;
                    ResetShiftChangeTimer();

                    if (_root.TimeMode == TimeMode.Past)
                        OnChanged(GetTimeSpanChangedArgs());
                }
            }
        }
        public Shift[] Shifts
        {
            get
            {
                return _shifts;
            }
            set
            {
                // The comparison is by array reference, so changing an array's contents in place
                // and assigning the same array does nothing. In Past mode an existing selection is
                // kept as it is, whether or not it is in the new array.
                if (value != _shifts)
                {
                    _shifts = value;

                    _selectedShift = TryGetCurrentShift();
                    OnChanged(GetTimeSpanChangedArgs());
                    ResetShiftChangeTimer();
                }
            }
        }

        public Shift SelectedShift
        {
            get
            {
                return _selectedShift;
            }
            set
            {
                if (value != _selectedShift)
                {
                    _selectedShift = value;
                    ResetShiftChangeTimer();

                    if (_root.TimeMode == TimeMode.Past)
                        OnChanged(GetTimeSpanChangedArgs());
                }
            }
        }
        public TimeSpan TimeSpan
        {
            get
            {
                return Settings.Default.TimeSpan;
            }
            set
            {
                // The settings handler reacts only to "TimeSpanMode", so this setter raises
                // Changed itself.
                if (value != Settings.Default.TimeSpan)
                {
                    Settings.Default.TimeSpan = value; // Raises Settings.Default.PropertyChanged
                    OnChanged(GetTimeSpanChangedArgs());
                    ResetShiftChangeTimer();
                }
            }
        }
        public TimeSpan EndMargin
        {
            get
            {
                return Settings.Default.EndMargin;
            }
            set
            {
                if (value != Settings.Default.EndMargin)
                {
                    Settings.Default.EndMargin = value; // Raises Settings.Default.PropertyChanged
                    OnChanged(GetTimeSpanChangedArgs());
                }
            }
        }

        /// <summary>
        /// Both bounds are exclusive. A missing bound falls back to DateTime.MinValue or MaxValue,
        /// so in Shift mode with no current shift almost any time counts as inside.
        /// </summary>
        public bool IsInTimeSpan(DateTime utcTime)
        {
            DateTime? utcStartTime = TryGetUtcStartTime();
            DateTime? utcEndTime = TryGetUtcEndTime();

            return utcTime > (utcStartTime ?? DateTime.MinValue) && utcTime < (utcEndTime ?? DateTime.MaxValue);
        }

        /// <summary>
        /// The date is assigned before the shift. Each setter may raise Changed in Past mode, so
        /// one call can produce two events, and the first of them sees the old shift.
        /// </summary>
        public void SetSelectedDateAndShift(DateTime utcTime)
        {
            Shift shift = Mode == TimeSpanMode.Shift
                                     ? TryGetShiftEnclosingTime(utcTime)
                                     : null;

            DateTime utcDate =  GetUtcDate(utcTime, shift);

            SelectedUtcDate = utcDate;
            SelectedShift = shift;
        }
        
        /// <summary>
        /// The shift comes from the clock in Present mode. In Past mode it comes from the selected
        /// shift, or from the replay time when nothing is selected.
        /// </summary>
        public Shift TryGetCurrentShift()
        {
            Shift shift = null;

            if (_root.TimeMode == TimeMode.Present)
            {
                shift = TryGetShiftEnclosingTime(_timeService.UtcNow);
            }
            else if (_selectedShift == null)
            {
                shift = TryGetShiftEnclosingTime(_root.UtcReplayTime);
            }
            else
            {
                shift = _selectedShift;
            }

            return shift;
        }

        /// <summary>
        /// Returns the site's local midnight as a UTC instant. If the shift starts after utcTime on
        /// that day, the previous day is used instead. For example, with a 22:00 shift, a local
        /// time of 02:00 on the 5th maps to the 4th, because the shift that covers 02:00 began on
        /// the 4th.
        /// </summary>
        DateTime GetUtcDate(DateTime utcTime, Shift shift)
        {
            DateTime localTime = TimeZoneInfo.ConvertTimeFromUtc(utcTime, _root.ActiveSite.TimeZone);
            DateTime localDate = localTime.Date;
            DateTime utcDate = TimeZoneInfo.ConvertTimeToUtc(localDate, _root.ActiveSite.TimeZone);

            if (shift != null && utcDate.Add(shift.StartTimeOfDay) > utcTime)
                utcDate = utcDate.AddDays(-1);

            return utcDate;
        }

        public DateTime GetCurrentUtcDate()
        {
            DateTime utcDate;

            if (_root.TimeMode == TimeMode.Present)
            {
                Shift shift = null;
                if (Mode ==TimeSpanMode.Shift)
                {
                    shift = TryGetCurrentShift();
                }

                // A shift is passed only in Shift mode, so in FullDay mode the date is always the
                // local calendar day of now.
                utcDate = GetUtcDate(_timeService.UtcNow, shift);
            }
            else
            {
                utcDate = _selectedUtcDate;
            }

            return utcDate;
        }

        public DateTime? TryGetUtcEndTime()
        {
            if (Mode == TimeSpanMode.Shift && TryGetCurrentShift() == null)
                return null;

            return GetUtcEndTime();
        }

        public DateTime GetUtcEndTime()
        {
            switch (Mode)
            {
                case TimeSpanMode.Shift:
                    {
                        Shift shift = TryGetCurrentShift();
                        if (shift == null)
                            throw new InvalidOperationException("No shift includes current time");

                        // The UTC date is converted back to local midnight, then the shift's start
                        // and duration are added. For example, midnight on the 4th plus 22:00 plus
                        // 8 hours gives 06:00 on the 5th local time, which is then converted to
                        // UTC.
                        DateTime localDate = TimeZoneInfo.ConvertTimeFromUtc(GetCurrentUtcDate(), _root.ActiveSite.TimeZone);
                        DateTime localEndTime = localDate.Add(shift.StartTimeOfDay).Add(shift.Duration);

                        return TimeZoneInfo.ConvertTimeToUtc(localEndTime, _root.ActiveSite.TimeZone);
                    }

                case TimeSpanMode.FullDay:
                    {
                        DateTime utcStartDate = GetCurrentUtcDate();

                        // A full day is 24 hours measured from the local-midnight instant.
                        return utcStartDate.AddDays(1);
                    }

                default:
                    throw new ApplicationException("Unknown Mode: " + Mode.ToString());
            }
        }

        /// <summary>
        /// Returns null instead of letting GetUtcStartTime throw when Shift mode has no current
        /// shift. TryGetUtcEndTime and the out-parameter overloads guard in the same way.
        /// </summary>
        public DateTime? TryGetUtcStartTime()
        {
            if (Mode == TimeSpanMode.Shift && TryGetCurrentShift() == null)
                return null;

            return GetUtcStartTime();
        }
        public bool TryGetUtcEndTime(out DateTime utcEndTime)
        {
            if (Mode == TimeSpanMode.Shift && TryGetCurrentShift() == null)
            {
                utcEndTime = new DateTime();
                return false;
            }

            utcEndTime = GetUtcEndTime();
            return true;
        }
        public bool TryGetUtcStartTime(out DateTime utcStartTime)
        {
            if (Mode == TimeSpanMode.Shift && TryGetCurrentShift() == null)
            {
                utcStartTime = new DateTime();
                return false;
            }
            utcStartTime = GetUtcStartTime();
            return true;
        }
        public DateTime GetUtcStartTime()
        {
            switch (Mode)
            {
                case TimeSpanMode.Shift:
                    {
                        Shift shift = TryGetCurrentShift();
                        if (shift == null)
                            throw new InvalidOperationException("No shift includes current time");

                        DateTime localDate = TimeZoneInfo.ConvertTimeFromUtc(GetCurrentUtcDate(), _root.ActiveSite.TimeZone);
                        return TimeZoneInfo.ConvertTimeToUtc(localDate.Add(shift.StartTimeOfDay), _root.ActiveSite.TimeZone);
                    }

                case TimeSpanMode.FullDay:
                    {
                        return GetCurrentUtcDate();
                    }

                default:
                    throw new ApplicationException("Unknown Mode: " + Mode.ToString());
            }
        }

        public bool HasTimeSpan
        {
            get
            {
                return Mode != TimeSpanMode.Shift || TryGetCurrentShift() != null;
            }
        }

        public void Dispose()
        {
            // Settings.Default is static, so removing this handler is what lets the instance stop
            // receiving its events.
            UnregisterEventHandlers();
            _alarmClockService.Ring -= _alarmClockServiceRing;
        }
        #endregion
        Shift _selectedShift;
        DateTime _selectedUtcDate;
        DateTime? _lastUtcStartTime;
        DateTime? _lastUtcEndTime;

        #region Event handlers
        /// <summary>
        /// Switching to Present mode clears the selection. A later switch back to Past then picks
        /// the shift from the replay time, until a shift is selected again.
        /// </summary>
        void Root_Instance_TimeModeChanged(object sender, EventArgs e)
        {
            if (_root.TimeMode == TimeMode.Present)
                _selectedShift = null;

            OnChanged(GetTimeSpanChangedArgs());
            ResetShiftChangeTimer();
        }

        void Properties_Settings_Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TimeSpanMode")
            {
                UpdateSettings();
            }
        }

        /// <summary>
        /// The alarm is re-armed for the next boundary first, and then the span change is
        /// published.
        /// </summary>
        void _alarmClockServiceRing(object sender, EventArgs e)
        {
            ResetShiftChangeTimer();
            OnChanged(GetTimeSpanChangedArgs());
        }
        #endregion
    }
}
