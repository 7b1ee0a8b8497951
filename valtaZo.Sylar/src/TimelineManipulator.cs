/*
 * A WPF decorator that turns keyboard, mouse and touch input into pans and zooms of a bound
 * TimelineState. Every gesture computes new UTC start and end times and passes them to
 * TimelineState.Set. Most handlers catch ArgumentOutOfRangeException so that a move out of range
 * is dropped without an error. MinimumTimeSpan and MaximumTimeSpan bound the visible duration when
 * zooming. Mouse-drag and touch gestures take a snapshot of the state when they begin and compute
 * every later step from that snapshot. TimelineState must be set before any input arrives, because
 * each handler dereferences it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar
{
    public class TimelineManipulator : Decorator
    {
        /// <summary>
        /// These three fields record the view and the time under the pointer at the last
        /// left-button press. Drags are measured against them.
        /// </summary>
        DateTime _lastMouseLeftButtonDownUtcTime;
        DateTime _lastMouseLeftButtonDownUtcStartTime;
        DateTime _lastMouseLeftButtonDownUtcEndTime;

        /// <summary>
        /// This is a copy of the state at touch start. Every manipulation delta is cumulative
        /// relative to it.
        /// </summary>
        TimelineState _manipulationStartedTimeLineState;
        double _manipulationStartedOriginX;

        #region Dependency properties
        public static readonly DependencyProperty TimelineStateProperty = DependencyProperty.Register(
            "TimelineState",
            typeof(TimelineState),
            typeof(TimelineManipulator));

        public static readonly DependencyProperty HomeTimelineStateProperty = DependencyProperty.Register(
            "HomeTimelineState",
            typeof(TimelineState),
            typeof(TimelineManipulator));

        public static readonly DependencyProperty MinimumTimeSpanProperty = DependencyProperty.Register(
            "MinimumTimeSpan",
            typeof(TimeSpan?),
            typeof(TimelineManipulator));

        public static readonly DependencyProperty MaximumTimeSpanProperty = DependencyProperty.Register(
            "MaximumTimeSpan",
            typeof(TimeSpan?),
            typeof(TimelineManipulator));
        #endregion

        #region Public properties
        public TimelineState TimelineState
        {
            get
            {
                return GetValue(TimelineStateProperty) as TimelineState;
            }
            set
            {
                SetValue(TimelineStateProperty, value);
            }
        }

        public TimelineState HomeTimelineState
        {
            get
            {
                return GetValue(HomeTimelineStateProperty) as TimelineState;
            }
            set
            {
                SetValue(HomeTimelineStateProperty, value);
            }
        }
        public TimeSpan? MaximumTimeSpan
        {
            get
            {
                return GetValue(MaximumTimeSpanProperty) as TimeSpan?;
            }
            set
            {
                SetValue(MaximumTimeSpanProperty, value);
            }
        }
        public TimeSpan? MinimumTimeSpan
        {
            get
            {
                return GetValue(MinimumTimeSpanProperty) as TimeSpan?;
            }
            set
            {
                SetValue(MinimumTimeSpanProperty, value);
            }
        }
        #endregion

        /// <summary>
        /// Enabling manipulation is what makes WPF raise the touch events handled below. Focusable
        /// lets the control take keyboard focus for the key shortcuts.
        /// </summary>
        public TimelineManipulator()
        {
            IsManipulationEnabled = true;
            Focusable = true;
        }

        /// <summary>
        /// Maps a pixel position linearly into the time range. For example, x = 150 on a 300-pixel
        /// width gives the midpoint between startTime and endTime.
        /// </summary>
        DateTime CalculateUtcTimeAtPosition(double mousePositionX, double width, DateTime startTime, DateTime endTime)
        {
            return startTime.AddSeconds((endTime - startTime).TotalSeconds*(mousePositionX/width));
        }

        void Home()
        {
            TimelineState.Set(HomeTimelineState);
        }

        /// <summary>
        /// A missing limit falls back to the extreme TimeSpan value, so that side is effectively
        /// unbounded.
        /// </summary>
        long ClampDuration(long value)
        {
            if (value < (MinimumTimeSpan ?? TimeSpan.MinValue).Ticks)
                return (MinimumTimeSpan ?? TimeSpan.MinValue).Ticks;
            if (value > (MaximumTimeSpan ?? TimeSpan.MaxValue).Ticks)
                return (MaximumTimeSpan ?? TimeSpan.MaxValue).Ticks;
            return value;
        }

        /// <summary>
        /// Scales the duration around the current center, so the midpoint stays fixed. For example,
        /// a factor of 0.95 turns a 100-minute view into 95 minutes, with 2.5 minutes dropped from
        /// each side.
        /// </summary>
        bool TryZoom(double factor)
        {
            long duration = TimelineState.UtcEndTime.Ticks - TimelineState.UtcStartTime.Ticks;
            long newDuration = ClampDuration((long) (duration*factor));

            DateTime center = TimelineState.UtcStartTime.AddTicks(duration/2);
            try
            {
                TimelineState.Set(center.AddTicks((long) (-newDuration/2.0)), center.AddTicks((long) (newDuration/2.0)));
            }
            catch(ArgumentOutOfRangeException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shifts both ends by the same fraction of the current duration. For example, -0.05 on a
        /// 100-minute view moves it 5 minutes earlier.
        /// </summary>
        void TryPan(double factor)
        {
            TimeSpan duration = TimelineState.UtcEndTime - TimelineState.UtcStartTime;
            try
            {
                TimelineState.Set(
                                TimelineState.UtcStartTime.AddTicks((long) (duration.Ticks*factor)),
                                TimelineState.UtcEndTime.AddTicks((long) (duration.Ticks*factor)));
            }
            catch(ArgumentOutOfRangeException)
            {

            }
        }

        #region Overrides
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (!e.Handled)
            {
                bool handled = true;
                // Home restores the home state. Add zooms in by 5%, Subtract undoes that factor,
                // and Left and Right pan by 5% of the view. Any other key is left unhandled.
                if (e.Key == Key.Home)
                    Home();
                else if (e.Key == Key.Add)
                    TryZoom(0.95);
                else if (e.Key == Key.Subtract)
                    TryZoom(1/0.95);
                else if (e.Key == Key.Left)
                    TryPan(-0.05);
                else if (e.Key == Key.Right)
                    TryPan(+0.05);
                else
                    handled = false;
                e.Handled = handled;
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            double x = e.GetPosition(this).X;

            // The view is captured at press time so that the drag below uses a fixed mapping,
            // rather than the view it is moving.
            _lastMouseLeftButtonDownUtcStartTime = TimelineState.UtcStartTime;
            _lastMouseLeftButtonDownUtcEndTime = TimelineState.UtcEndTime;
            _lastMouseLeftButtonDownUtcTime = CalculateUtcTimeAtPosition(x, ActualWidth, TimelineState.UtcStartTime,
                                                                       TimelineState.UtcEndTime);

            // Focus is taken so that the arrow and zoom keys reach this control afterwards.
            if (!e.Handled)
                Focus();
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            if (!e.Handled)
            {
                double x = e.GetPosition(this).X;

                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // This is the time distance between the pointer and the press point, measured
                    // in the original view. Subtracting it from both ends makes the content follow
                    // the pointer. For example, dragging right by a quarter of a 60-minute view
                    // moves the view 15 minutes earlier.
                    TimeSpan mouseMove = CalculateUtcTimeAtPosition(
                        x,
                        ActualWidth,
                        _lastMouseLeftButtonDownUtcStartTime,
                        _lastMouseLeftButtonDownUtcEndTime) -
                                         _lastMouseLeftButtonDownUtcTime;
                    try
                    {
                        TimelineState.Set(
                                      _lastMouseLeftButtonDownUtcStartTime - mouseMove,
                                      _lastMouseLeftButtonDownUtcEndTime - mouseMove);
                    }
                    catch(ArgumentOutOfRangeException)
                    {
                    }

                    e.Handled = true;
                }
            }
        }

        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            if (!e.Handled)
            {
                // A standard wheel notch of 120 gives a factor of 0.88, which zooms in by 12%. A
                // notch of -120 gives 1.12, which zooms out.
                double scaleFactor = 1 - (e.Delta/1000.0f);

                long duration = TimelineState.UtcEndTime.Ticks - TimelineState.UtcStartTime.Ticks;
                long newDuration = ClampDuration((long) (duration*scaleFactor));

                double x = e.GetPosition(this).X;
                double p = x/ActualWidth;

                DateTime center = CalculateUtcTimeAtPosition(
                    x,
                    ActualWidth,
                    TimelineState.UtcStartTime,
                    TimelineState.UtcEndTime);
                try
                {
                    // The new range is split at the pointer's fraction p, so the time under the
                    // pointer stays put. For example, with p = 0.25 and 100 minutes shrinking to
                    // 88, the new range is 22 minutes before the pointer and 66 minutes after it.
                    TimelineState.Set(
                                    center.AddTicks((long) (-newDuration*p)),
                                    center.AddTicks((long) (newDuration*(1 - p))));
                }
                catch(ArgumentOutOfRangeException)
                {
                }

                e.Handled = true;
            }
        }

        // Touch
        protected override void OnManipulationStarted(ManipulationStartedEventArgs e)
        {
            _manipulationStartedTimeLineState = (TimelineState)TimelineState.Clone();
            _manipulationStartedOriginX = e.ManipulationOrigin.X;
            e.Handled = true;
        }

        protected override void OnManipulationDelta(ManipulationDeltaEventArgs e)
        {
            // dt is the number of seconds per pixel in the starting view.
            double dt = (_manipulationStartedTimeLineState.UtcEndTime - _manipulationStartedTimeLineState.UtcStartTime).TotalSeconds / ActualWidth;
            double s = e.CumulativeManipulation.Scale.X; //only horizontal zoom allowed
            double t = e.CumulativeManipulation.Translation.X;
            double x = _manipulationStartedOriginX;
            double w = ActualWidth;
            DateTime s1, e1;
            try
            {
                // These offsets keep the time under the gesture origin fixed while the view is
                // scaled by 1/s and shifted by t pixels. For example, s = 2 and t = 0 with the
                // origin at mid-width keep the middle half of the starting range. If computing
                // either end overflows the DateTime range, this delta is dropped and the event is
                // left unhandled.
                s1 = _manipulationStartedTimeLineState.UtcStartTime + TimeSpan.FromSeconds((x * (1 - 1 / s) - t / s) * dt);
                e1 = _manipulationStartedTimeLineState.UtcEndTime + TimeSpan.FromSeconds(((w - x) * (1 / s - 1) - t / s) * dt);
            }
            catch (ArgumentOutOfRangeException)
            {
                return;
            }
            TimelineState.Set(s1, e1);
            e.Handled = true;
        }
        #endregion
    }
}
