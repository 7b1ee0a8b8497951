/*
 * Draws each stored GPS position as a small gray dot whose brightness grows with speed, then
 * applies the speed shader effect with a threshold taken from the target speed setting. Positions
 * are drawn only while moving, visible, zoomed in enough and inside the tail window before the
 * display time. Replay-time changes redraw just the positions entering or leaving that window,
 * while unit-visibility and tail-length changes redraw the affected positions or all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Common;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Interaction logic for PositionSpeedMapOverlayView.xaml
    /// </summary>
    internal partial class PositionSpeedMapOverlayView : VisualMapOverlayBase<GpsPosition>
    {
        private readonly ITimeService _timeService;
        private readonly Infrastructure.Root _root;
        /// <summary>
        /// A hundred frozen grays, where index n holds level n × 255 / 100, so index 50 is gray
        /// 127.
        /// </summary>
        private readonly List<SolidColorBrush> _brushes = new List<SolidColorBrush>(100);
        private readonly PositionSpeedMapOverlayEffect _positionSpeedMapOverlayEffect = new PositionSpeedMapOverlayEffect();
        private DateTime? _lastUtcDisplayTime;
        public static double MaximumHeightAboveGround = 50000.0;

        public PositionSpeedMapOverlayView(ITimeService timeService, Infrastructure.Root root)
        {
            _timeService = timeService;
            _root = root;
            InitializeComponent();
            for (int n = 0; n < 100; n++)
            {
                byte c = (byte)(n * 255 / 100);
                var brush = new SolidColorBrush(Color.FromRgb(c, c, c));
                brush.Freeze();
                _brushes.Add(brush);
            }
        }

        [Dependency]
        public PositionSpeedMapOverlayViewModel Model
        {
            get { return DataContext as PositionSpeedMapOverlayViewModel; }
            set { DataContext = value; }
        }

        protected override void OnViewLoaded(object sender, RoutedEventArgs e)
        {
            // Model.ViewLoaded loads Settings, which RegisterEventHandlers subscribes to and
            // UpdateThreshold reads, so it must come first.
            base.OnViewLoaded(sender, e);
            Model.ViewLoaded(Map);
            RegisterEventHandlers();
            SetEntities(Model.Positions);
            UpdateThreshold();
        }

        protected override void OnViewUnloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
            UnregisterEventHandlers();
            base.OnViewUnloaded(sender, e);
        }

        protected override void OnBeginRedraw()
        {
            Effect = null;
        }

        protected override void OnEndRedraw()
        {
            Effect = _positionSpeedMapOverlayEffect;
        }
        protected override bool DrawEntity(DrawingVisual visual, GpsPosition position)
        {
            if (position == _root.HighlightedObject)
            {
                MoveToFront(visual);
            }
            using (DrawingContext dc = visual.RenderOpen())
            {
                // RenderOpen has already cleared the visual, so each early return leaves it empty
                // and a dot drawn earlier disappears; a null speed counts as 0. Returns true only
                // when a dot is drawn.
                if (position.Speed.GetValueOrDefault() < 1.0)
                {
                    return false;
                }
                else
                {
                    if (position.Device.Unit != null && !position.Device.Unit.ShowRelatedData)
                    {
                        return false;
                    }
                    if (Map.ViewState.HeightAboveGround > MaximumHeightAboveGround)
                    {
                        return false;
                    }
                    if (position.UtcDate > _root.MaximumUtcDisplayTime)
                    {
                        return false;
                    }
                    // Positions older than the tail duration before the display time are hidden,
                    // so only the trailing window is shown.
                    if (_root.MaximumUtcDisplayTime - position.UtcDate > Map.TailDuration)
                    {
                        return false;
                    }
                    var pos = GetRenderPosition(position.GetLocation(Map.Srs));
                    dc.DrawEllipse(GetBrush(position), null, pos, 3, 3);
                }
            }
            return true;
        }

        private void RegisterEventHandlers()
        {
            _root.TimeModeChanged += _root_TimeModeChanged;
            _root.ReplayTimeChanged += _root_ReplayTimeChanged;
            Map.TailDurationChanged += Map_TailDurationChanged;
            Model.UnitShowRelatedDataChanged += Model_UnitShowRelatedDataChanged;
            Model.Settings.PropertyChanged += Settings_PropertyChanged;
        }

        private void Settings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateThreshold();
        }

        private void UpdateThreshold()
        {
            // Uses the same speed-to-maximum scale that GetBrush uses for the gray level, capped
            // at 1, since CoerceThreshold would otherwise keep the old value for a target above
            // the maximum.
            _positionSpeedMapOverlayEffect.Threshold = Math.Min(Model.Settings.TargetSpeed / Properties.Settings.Default.PositionSpeedMapOverlayMaxSpeed, 1.0);
        }

        private void UnregisterEventHandlers()
        {
            _root.TimeModeChanged -= _root_TimeModeChanged;
            _root.ReplayTimeChanged -= _root_ReplayTimeChanged;
            Map.TailDurationChanged -= Map_TailDurationChanged;
            Model.UnitShowRelatedDataChanged -= Model_UnitShowRelatedDataChanged;
            Model.Settings.PropertyChanged -= Settings_PropertyChanged;
        }

        private Brush GetBrush(GpsPosition position)
        {
            // Speed as a share of the configured maximum in hundredths, capped at 99: speed 5 with
            // maximum 10 gives index 50 and gray 127, while speeds at or above the maximum use
            // index 99.
            int ind = Math.Min((int)Math.Round((position.Speed ?? 0f) / Properties.Settings.Default.PositionSpeedMapOverlayMaxSpeed * 100), 99);
            return _brushes[ind];
        }

        private void _root_TimeModeChanged(object sender, EventArgs e)
        {
            // Forgetting the last drawn time makes the next replay change redraw everything.
            _lastUtcDisplayTime = null;
        }

        private void _root_ReplayTimeChanged(object sender, EventArgs e)
        {
            if (_root.TimeMode == TimeMode.Past)
            {
                if (_lastUtcDisplayTime != null)
                {
                    // Only positions entering the window at its front or leaving it at its tail
                    // are redrawn: moving from T to T + 5 min with a 60 min tail redraws those
                    // between T − 60 and T − 55 min and between T and T + 5 min.
                    IEnumerable<GpsPosition> positions = Model.Positions.Where(
                        ent => ent.UtcDate.IsBetween(_lastUtcDisplayTime.Value - Map.TailDuration, _root.UtcReplayTime - Map.TailDuration)
                        || ent.UtcDate.IsBetween(_lastUtcDisplayTime.Value, _root.UtcReplayTime));
                    DrawEntities(positions);
                }
                else
                {
                    DrawAllVisuals();
                }
                _lastUtcDisplayTime = _root.UtcReplayTime;
            }
        }

        private void UnitsViewModel_UnitShowRelatedDataChanged(object sender, EventArgs e)
        {
            IEnumerable<GpsPosition> positions = Model.Positions.Where(ent => ent.Device.Unit == sender);
            DrawEntities(positions);
        }

        private void Map_TailDurationChanged(object sender, EventArgs e)
        {
            // A new tail length can change any dot, so all visuals are redrawn through the base
            // class's dispatch helper with a one-second span.
            DispatchDrawAllVisuals(TimeSpan.FromSeconds(1.0f));
        }
        private void Model_UnitShowRelatedDataChanged(object sender, UnitChangedEventArgs e)
        {
            // Only the changed unit's positions are redrawn, and DrawEntity then shows or clears
            // them according to the unit's ShowRelatedData.
            IEnumerable<GpsPosition> positions = Model.Positions.Where(ent => ent.Device.Unit == e.Unit);
            DrawEntities(positions);
        }
    }
}
