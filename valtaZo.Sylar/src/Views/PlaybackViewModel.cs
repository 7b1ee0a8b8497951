/*
 * View model for the replay transport controls (play, reverse, pause, jumps, loop, speed and a
 * relative position), all of which move the root's UTC replay time between the time span service's
 * start and end. Playing starts the scheduler. Its tick handler disables it, advances time by the
 * wall-clock delta times speed, and enables it again while playing. SetReplayTime switches the
 * root to Past first. Root and time span handlers live only between ViewLoaded and ViewUnloaded;
 * the scheduler Tick handler is attached once in the constructor.
 */
using System;
using Microsoft.Practices.Prism.Commands;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Views
{
    public class PlaybackViewModel : DisplayTimeViewModel
    {
        readonly ITimeService _timeService;
        readonly ITimeSpanService _timeSpanService;
        readonly ISchedulerService _schedularService;
        readonly Root _root;

        /// <summary>
        /// Jump size in seconds at speed 1 and shared by all instances; JumpDelta scales it, so
        /// speed 2 jumps 20 seconds.
        /// </summary>
        static double _realTimeJumpDelta = 10;

        PlaybackStates _state;
        double _speed = 1.0;
        /// <summary>
        /// Wall-clock time of the previous tick; Play and Reverse reset it so the first tick does
        /// not add the time spent paused.
        /// </summary>
        DateTime _lastTick;

        /// <summary>
        /// Frame-rate window: ticks counted since _frameCountStart, turned into FrameRate about
        /// once per second in DoTick.
        /// </summary>
        DateTime _frameCountStart;
        int _frameCount;
        double _frameRate;

        bool _isLooping;

        public PlaybackViewModel(ITimeService timeService, ITimeSpanService timeSpanService, ISchedulerService schedularService, Root root)
        {
            _timeService = timeService;
            _timeSpanService = timeSpanService;
            _schedularService = schedularService;
            _root = root;

            JumpToStartCommand = new DelegateCommand(ExecuteJumpToStart);
            JumpBackwardCommand = new DelegateCommand(ExecuteJumpBackward);
            ReverseCommand = new DelegateCommand(ExecuteReverse);
            PauseCommand = new DelegateCommand(ExecutePause);
            PlayCommand = new DelegateCommand(ExecutePlay);
            JumpForwardCommand = new DelegateCommand(ExecuteJumpForward);
            JumpToEndCommand = new DelegateCommand(ExecuteJumpToEnd);
            LoopCommand = new DelegateCommand(ExecuteLoop);

            _schedularService.Tick += _schedularService_Tick;
            // The replay rate comes from the measured wall-clock delta in DoTick, not from this
            // interval.
            _schedularService.Interval = TimeSpan.Zero;
        }

        public override void ViewLoaded()
        {
            base.ViewLoaded();

            RegisterEventHandlers();

            if (_root.TimeMode == TimeMode.Past)
                State = PlaybackStates.Paused; //Make sure past creation time is paused (not playing)
            else
                State = PlaybackStates.Present; //To set the correct button state for paused

            // An empty property name makes WPF bindings re-read every property, including start,
            // end and relative time.
            RaisePropertyChanged(String.Empty); //Refresh all
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();

            UnregisterEventHandlers();
        }

        protected override void OnDisplayTimeChanged()
        {
            base.OnDisplayTimeChanged();

            RaisePropertyChanged("RelativeCurrentTime");
        }

        void RegisterEventHandlers()
        {
            _timeSpanService.Changed += _timeSpanService_Changed;
            _root.ReplayTimeChanged += Root_Instance_DisplayTimeChanged;
            _root.TimeModeChanged += Root_Instance_TimeModeChanged;
        }

        void UnregisterEventHandlers()
        {
            _timeSpanService.Changed -= _timeSpanService_Changed;
            _root.ReplayTimeChanged -= Root_Instance_DisplayTimeChanged;
            _root.TimeModeChanged -= Root_Instance_TimeModeChanged;
        }

        void _schedularService_Tick(object sender, EventArgs e)
        {
            // Disabled first and enabled again after each playing tick; once DoTick pauses at a
            // boundary, the following tick leaves the scheduler disabled.
            _schedularService.IsEnabled = false;

            if (State == PlaybackStates.PlayingForward || State == PlaybackStates.PlayingReverse)
            {
                DoTick();
                _schedularService.IsEnabled = true;
            }
        }

        void _timeSpanService_Changed(object sender, TimeSpanChangedArgs e)
        {
            if (_root.TimeMode == TimeMode.Past)
                State = PlaybackStates.Paused; //Make sure past creation time is paused (not playing)
            else
                State = PlaybackStates.Present; //To set the correct button state for paused

            // Start and end may have moved with the span, so every binding is refreshed.
            RaisePropertyChanged(String.Empty); //Refresh all
        }

        void Root_Instance_TimeModeChanged(object sender, EventArgs e)
        {
            if (_root.TimeMode == TimeMode.Past)
                State = PlaybackStates.Paused; //Make sure past creation time is paused (not playing)
            else
                State = PlaybackStates.Present; //To set the correct button state for paused
        }

        void Root_Instance_DisplayTimeChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged("RelativeCurrentTime");
        }

        /// <summary>
        /// Example at speed 2 playing forward: 50 ms of wall time (500,000 ticks) moves replay time
        /// 1,000,000 ticks (100 ms); PlayingReverse flips the sign.
        /// </summary>
        void DoTick()
        {
            DateTime now = DateTime.Now;
            long delta = now.Ticks - _lastTick.Ticks;
            DateTime t = _root.UtcReplayTime.AddTicks((long)(delta * _speed * (_state == PlaybackStates.PlayingReverse ? -1 : 1)));
            // Beyond the end, looping wraps to the start; otherwise time clamps to the end and
            // State becomes Paused. Before the start, the same happens in mirror.
            if (t > UtcEndTime)
            {
                if (_isLooping)
                    SetReplayTime(UtcStartTime);
                else
                {
                    SetReplayTime(UtcEndTime);
                    State = PlaybackStates.Paused;
                }
            }
            else if (t < UtcStartTime)
            {
                if (_isLooping)
                    SetReplayTime(UtcEndTime);
                else
                {
                    SetReplayTime(UtcStartTime);
                    State = PlaybackStates.Paused;
                }
            }
            else
                SetReplayTime(t);

            _lastTick = now;

            // Example: 31 ticks over 1.02 s gives FrameRate of about 30.4; the count restarts, and
            // the current tick counts in the new window.
            double secs = (now - _frameCountStart).TotalSeconds;
            if (secs > 1)
            {
                FrameRate = _frameCount / secs;
                _frameCount = 0;
                _frameCountStart = now;
            }
            _frameCount++;
        }

        void Start()
        {
            _frameCountStart = DateTime.Now;
            _frameCount = 0;
            _schedularService.Start();
        }

        /// <summary>
        /// In Present mode the replay time first jumps to now, which also enters Past mode, so the
        /// jump counts back from the current time. Example at speed 1: 4 s after the start, it
        /// lands on the start rather than 6 s before it.
        /// </summary>
        void ExecuteJumpBackward()
        {
            if (_root.TimeMode == TimeMode.Present)
                SetReplayTime(_timeService.UtcNow);
            DateTime target = _root.UtcReplayTime.AddSeconds(-JumpDelta);
            SetReplayTime(target >= UtcStartTime ? target : UtcStartTime);
        }

        void ExecuteJumpToStart()
        {
            SetReplayTime(UtcStartTime);
            State = PlaybackStates.Paused;
        }

        void ExecuteReverse()
        {
            _lastTick = DateTime.Now;

            // Both branches go through SetReplayTime, so a Present session becomes Past at the
            // current time before playback starts.
            if (_root.TimeMode == TimeMode.Present)
                SetReplayTime(_timeService.UtcNow);
            else
                SetReplayTime(_root.UtcReplayTime);

            State = PlaybackStates.PlayingReverse;
            Start();
        }

        void ExecutePause()
        {
            State = PlaybackStates.Paused;
            if (_root.TimeMode == TimeMode.Present)
                SetReplayTime(_timeService.UtcNow);
            else
                SetReplayTime(_root.UtcReplayTime);
        }

        void ExecutePlay()
        {
            _lastTick = DateTime.Now;

            if (_root.TimeMode == TimeMode.Present)
                SetReplayTime(_timeService.UtcNow);
            else
                SetReplayTime(_root.UtcReplayTime);

            State = PlaybackStates.PlayingForward;
            Start();
        }

        void ExecuteJumpForward()
        {
            if (_root.TimeMode == TimeMode.Present)
                SetReplayTime(_timeService.UtcNow);
            DateTime target = _root.UtcReplayTime.AddSeconds(JumpDelta);
            SetReplayTime(target < UtcEndTime ? target : UtcEndTime);
        }

        void ExecuteJumpToEnd()
        {
            State = PlaybackStates.Paused;
            SetReplayTime(UtcEndTime);
        }

        void ExecuteLoop()
        {
            IsLooping = !IsLooping;
        }

        /// <summary>
        /// When leaving a non-Past mode, this selects the current date and shift in the time span
        /// service before switching the mode, then sets the time. If the mode change raises
        /// TimeModeChanged, its handler sets State to Paused; Play and Reverse assign State after
        /// this call, so their state is the one kept.
        /// </summary>
        void SetReplayTime(DateTime utcTime)
        {
            if (_root.TimeMode != TimeMode.Past)
            {
                _timeSpanService.SelectedUtcDate = _timeSpanService.GetCurrentUtcDate();
                _timeSpanService.SelectedShift = _timeSpanService.TryGetCurrentShift();
                _root.TimeMode = TimeMode.Past;
            }
            _root.UtcReplayTime = utcTime;
        }

        public DelegateCommand JumpToStartCommand { get; private set; }
        public DelegateCommand JumpBackwardCommand { get; private set; }
        public DelegateCommand ReverseCommand { get; private set; }
        public DelegateCommand PauseCommand { get; private set; }
        public DelegateCommand PlayCommand { get; private set; }
        public DelegateCommand JumpForwardCommand { get; private set; }
        public DelegateCommand JumpToEndCommand { get; private set; }
        public DelegateCommand LoopCommand { get; private set; }

        /// <summary>
        /// Without a start or end from the time span service, both fall back to now, giving an
        /// empty span.
        /// </summary>
        public DateTime UtcStartTime => _timeSpanService.TryGetUtcStartTime() ?? _timeService.UtcNow;
        public DateTime UtcEndTime => _timeSpanService.TryGetUtcEndTime() ?? _timeService.UtcNow;

        /// <summary>
        /// Display time as a fraction of the span: start 10:00, end 12:00 and display 10:30 give
        /// 0.25; an empty or negative span gives 0. The setter maps back, so 0.5 sets 11:00. It
        /// does not clamp, so 1.5 gives 13:00.
        /// </summary>
        public double RelativeCurrentTime
        {
            get
            {
                long totalSpan = UtcEndTime.Ticks - UtcStartTime.Ticks;
                if (totalSpan <= 0)
                    return 0;
                return ((double)UtcDisplayTime.Ticks - UtcStartTime.Ticks) / totalSpan;
            }

            set
            {
                SetReplayTime(new DateTime((long)(value * (UtcEndTime.Ticks - UtcStartTime.Ticks) + UtcStartTime.Ticks), DateTimeKind.Utc));
            }
        }

        public double Speed
        {
            get
            {
                return _speed;
            }
            set
            {
                // JumpDelta derives from Speed, so both are notified; DoTick uses the new speed
                // from its next tick.
                if (value != _speed)
                {
                    _speed = value;
                    RaisePropertyChanged("Speed");
                    RaisePropertyChanged("JumpDelta");
                }
            }
        }

        public double JumpDelta
        {
            get
            {
                return _realTimeJumpDelta * Speed;
            }
        }

        /// <summary>
        /// Changing State does not itself start or stop the scheduler: Start enables it, and the
        /// tick handler stops re-enabling it once the state is not a playing one.
        /// </summary>
        public PlaybackStates State
        {
            get
            {
                return _state;
            }
            set
            {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged("State");
                }
            }
        }

        public double FrameRate
        {
            get
            {
                return _frameRate;
            }
            set
            {
                if (value != _frameRate)
                {
                    _frameRate = value;
                    RaisePropertyChanged("FrameRate");
                }
            }
        }

        /// <summary>
        /// DoTick reads this only when a boundary is crossed, so a toggle takes effect at the next
        /// start or end reached.
        /// </summary>
        public bool IsLooping
        {
            get
            {
                return _isLooping;
            }
            set
            {
                if (value != _isLooping)
                {
                    _isLooping = value;
                    RaisePropertyChanged("IsLooping");
                }
            }
        }
    }
}
