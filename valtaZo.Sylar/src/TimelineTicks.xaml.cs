using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace valtaZo.Sylar
{
    public partial class TimelineTicks : UserControl
    {
        #region Constructors

        /// <summary>
        /// Tick updates start on Loaded and stop on Unloaded. TimelineState must be non-null by
        /// then, since RegisterEventHandlers dereferences it.
        /// </summary>
        public TimelineTicks()
        {
            InitializeComponent();

            Loaded += TimelineTicks_Loaded;
            Unloaded += TimelineTicks_Unloaded;
        }

        #endregion

        #region Fields

        public static readonly DependencyProperty TimelineStateProperty = DependencyProperty.Register(nameof(TimelineState), typeof(TimelineState), typeof(TimelineTicks));
        public static readonly DependencyProperty UtcTimeAtMousePositionProperty = DependencyProperty.Register(nameof(UtcTimeAtMousePosition), typeof(DateTime?), typeof(TimelineTicks));
        public static readonly DependencyProperty ShowTimeAtMousePositionProperty = DependencyProperty.Register(nameof(ShowTimeAtMousePosition), typeof(bool?), typeof(TimelineTicks));

        /// <summary>
        /// Pixel width allowed per label; ActualWidth divided by it gives how many ticks fit.
        /// </summary>
        private int _tickLabelWidth = 100;

        private readonly long _ticksPerHour = TimeSpan.FromHours(1).Ticks;
        /// <summary>
        /// Ordered from finest to coarsest, because UpdateTicks takes the first span that fits. The
        /// strings are standard .NET date formats: T long time, t short time, g short date and
        /// time, d short date.
        /// </summary>
        private readonly TickSpan[] _tickSpans = new TickSpan[]
        {
            new TickSpan(TimeSpan.FromSeconds(1).Ticks, "T"),
            new TickSpan(TimeSpan.FromSeconds(2).Ticks, "T"),
            new TickSpan(TimeSpan.FromSeconds(4).Ticks, "T"),
            new TickSpan(TimeSpan.FromSeconds(8).Ticks, "T"),
            new TickSpan(TimeSpan.FromSeconds(16).Ticks, "T"),
            new TickSpan(TimeSpan.FromSeconds(32).Ticks, "T"),
            new TickSpan(TimeSpan.FromMinutes(1).Ticks, "T"),
            new TickSpan(TimeSpan.FromMinutes(2).Ticks, "t"),
            new TickSpan(TimeSpan.FromMinutes(4).Ticks, "t"),
            new TickSpan(TimeSpan.FromMinutes(8).Ticks, "t"),
            new TickSpan(TimeSpan.FromMinutes(16).Ticks, "t"),
            new TickSpan(TimeSpan.FromMinutes(32).Ticks, "t"),
            new TickSpan(TimeSpan.FromHours(1).Ticks, "t"),
            new TickSpan(TimeSpan.FromHours(2).Ticks, "t"),
            new TickSpan(TimeSpan.FromHours(4).Ticks, "t"),
            new TickSpan(TimeSpan.FromHours(8).Ticks, "t"),
            new TickSpan(TimeSpan.FromHours(16).Ticks, "g"),
            new TickSpan(TimeSpan.FromHours(32).Ticks, "g"),
            new TickSpan(TimeSpan.FromDays(1).Ticks, "g"),
            new TickSpan(TimeSpan.FromDays(2).Ticks, "g"),
            new TickSpan(TimeSpan.FromDays(4).Ticks, "g"),
            new TickSpan(TimeSpan.FromDays(8).Ticks, "g"),
            new TickSpan(TimeSpan.FromDays(32).Ticks, "d"),
            new TickSpan(TimeSpan.FromDays(64).Ticks, "d"),
            new TickSpan(TimeSpan.FromDays(128).Ticks, "d"),
            new TickSpan(TimeSpan.FromDays(256).Ticks, "d"),
            new TickSpan(TimeSpan.FromDays(365).Ticks, "d")
        };

        #endregion

        #region Properties

        public TimelineState TimelineState
        {
            get { return GetValue(TimelineStateProperty) as TimelineState; }
            set { SetValue(TimelineStateProperty, value); }
        }

        public DateTime? UtcTimeAtMousePosition
        {
            get { return GetValue(UtcTimeAtMousePositionProperty) as DateTime?; }
            set { SetValue(UtcTimeAtMousePositionProperty, value); }
        }

        public bool? ShowTimeAtMousePosition
        {
            get { return GetValue(ShowTimeAtMousePositionProperty) as bool?; }
            set { SetValue(ShowTimeAtMousePositionProperty, value); }
        }

        #endregion

        #region Methods

        private void RegisterEventHandlers()
        {
            TimelineState.PropertyChanged += _timelineState_PropertyChanged;
        }

        private void UnregisterEventHandlers()
        {
            TimelineState.PropertyChanged -= _timelineState_PropertyChanged;
        }

        /// <summary>
        /// Linear interpolation across the width: x = 50 of 200 over a one-hour range gives the
        /// start plus 900 seconds.
        /// </summary>
        private DateTime CalculateUtcTimeAtPosition(double mousePositionX, double width, DateTime startTime, DateTime endTime)
        {
            return
                startTime.AddSeconds((endTime - startTime).TotalSeconds * (mousePositionX / width));
        }

        /// <summary>
        /// If no span fits, as for a range longer than 365 days times the ideal count, ItemsSource
        /// keeps its previous value.
        /// </summary>
        private void UpdateTicks()
        {
            if (TimelineState != null)
            {
                TimeSpan timelineDuration = TimelineState.UtcEndTime - TimelineState.UtcStartTime;

                foreach (TickSpan tickSpan in _tickSpans)
                {
                    double idealTickCount = ActualWidth / _tickLabelWidth;

                    // Integer division of long ticks truncates. At 800 pixels the ideal count is
                    // 8. For one hour, 4 minutes gives 15 and is skipped, while 8 minutes gives 7
                    // and is chosen, so labels use the short time format.
                    if (timelineDuration.Ticks / tickSpan.Ticks < idealTickCount)
                    {
                        var ticks = new List<TimelineTick>();

                        DateTime tickUtcTime = TimelineState.UtcStartTime;
                        while (tickUtcTime <= TimelineState.UtcEndTime)
                        {
                            // Each tick is rounded down to a multiple of the span, counted in UTC
                            // ticks from DateTime's zero, so the first tick can fall before the
                            // start time. The label shows that instant in Root.ActiveTimeZone.
                            DateTime dateTime = new DateTime(tickUtcTime.Ticks - (tickUtcTime.Ticks % tickSpan.Ticks), DateTimeKind.Utc);
                            ticks.Add(new TimelineTick
                            {
                                Date = dateTime,
                                Label = TimeZoneInfo.ConvertTimeFromUtc(dateTime, Root.ActiveTimeZone).ToString(tickSpan.StringFormat)
                            });

                            // Stepping from the unrounded start still keeps the rounded ticks
                            // exactly one span apart, giving about duration/span + 1 ticks.
                            tickUtcTime = tickUtcTime.AddTicks(tickSpan.Ticks);
                        }

                        _ticksItemsControl.ItemsSource = ticks.ToArray();

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Recomputed on resize, since the ideal tick count depends on ActualWidth.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            UpdateTicks();

            base.OnRenderSizeChanged(sizeInfo);
        }

        private void TimelineTicks_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateTicks();

            // Ticks are drawn before the handler is attached. Unloaded detaches it, so repeated
            // load and unload keep a single subscription.
            RegisterEventHandlers();
        }

        private void TimelineTicks_Unloaded(object sender, RoutedEventArgs e)
        {
            UnregisterEventHandlers();
        }

        private void TimelinePanel_Loaded(object sender, RoutedEventArgs e)
        {
            var timelinePanel = sender as Xceed.Wpf.Toolkit.TimelinePanel;

            // Binds the panel's range to the TimelineState object present at this moment; a later
            // replacement of TimelineState is not followed by these bindings.
            timelinePanel.SetBinding(Xceed.Wpf.Toolkit.TimelinePanel.BeginDateProperty, new Binding
            {
                Source = TimelineState,
                Path = new PropertyPath(nameof(TimelineState.UtcStartTime))
            });

            timelinePanel.SetBinding(Xceed.Wpf.Toolkit.TimelinePanel.EndDateProperty, new Binding
            {
                Source = TimelineState,
                Path = new PropertyPath(nameof(TimelineState.UtcEndTime))
            });
        }

        /// <summary>
        /// Any TimelineState property change rebuilds the ticks, not only changes to the start and
        /// end times.
        /// </summary>
        private void _timelineState_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateTicks();
        }
        #endregion
    }
}
