/*
 * Draws each GPS position in the view model's history as a small dot coloured by fix type, with a
 * dark-grey ring behind positions whose LockType is above zero. On load it gives the map to the
 * view model, subscribes to time-mode, replay-time, tail-duration and unit-visibility changes, and
 * hands the base class the position collection. Unload reverses these steps. DrawEntity decides
 * per position whether it is visible. During replay, only positions crossing either edge of the
 * tail window are redrawn, with _lastUtcDisplayTime as the previous edge.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Unity;
using System;
using System.Dynamic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
  internal partial class PositionFixTypeMapOverlayView : VisualMapOverlayBase<GpsPosition>
  {
    /// <summary>
    /// Static and public, so a change applies to every instance. Nothing is drawn while the map's
    /// HeightAboveGround exceeds it.
    /// </summary>
    public static double MaximumHeightAboveGround = 50000;

    private readonly ITimeService _timeService;
    private readonly Root _root;
    private Brush _noFixBrush;
    private Brush _deadReckoningBrush;
    private Brush _2dBrush;
    private Brush _3dBrush;
    private Brush _dgpsbrush;
    private Brush _rtkFloatBrush;
    private Brush _rtkBrush;
    private Brush _unknownFixTypeBrush;
    private Brush _lockedBrush;
    /// <summary>
    /// Replay time of the last incremental redraw. Null makes the next replay-time change redraw
    /// everything.
    /// </summary>
    private DateTime? _lastUtcDisplayTime;

    /// <summary>
    /// Initializes a new instance of the PositionFixTypeMapOverlayView class.
    /// </summary>
    public PositionFixTypeMapOverlayView(ITimeService timeService, Root root)
    {
      _timeService = timeService;
      _root = root;

      this.InitializeComponent();

      // Frozen brushes are read-only in WPF, so one instance can be shared by every drawn dot.
      _unknownFixTypeBrush = new SolidColorBrush(Colors.White);
      _unknownFixTypeBrush.Freeze();

      _noFixBrush = new SolidColorBrush(Colors.Red);
      _noFixBrush.Freeze();

      _deadReckoningBrush = new SolidColorBrush(Colors.Black);
      _deadReckoningBrush.Freeze();

      _2dBrush = new SolidColorBrush(Colors.Yellow);
      _2dBrush.Freeze();

      _3dBrush = new SolidColorBrush(Colors.Green);
      _3dBrush.Freeze();

      _dgpsbrush = new SolidColorBrush(Colors.Blue);
      _dgpsbrush.Freeze();

      _rtkFloatBrush = new SolidColorBrush(Colors.Violet);
      _rtkFloatBrush.Freeze();

      _rtkBrush = new SolidColorBrush(Colors.Magenta);
      _rtkBrush.Freeze();

      _lockedBrush = new SolidColorBrush(Colors.DarkGray);
      _lockedBrush.Freeze();
    }


    [Dependency]
    public new PositionFixTypeMapOverlayViewModel Model
    {
      get { return this.DataContext as PositionFixTypeMapOverlayViewModel; }
      set { this.DataContext = value; }
    }

    #region Overrides of VisualMapOverlayBase<GpsPosition>

    /// <summary>
    /// Model.ViewLoaded runs before SetEntities, so the settings and the position-history counter
    /// are set up before the base gets the collection.
    /// </summary>
    protected override void OnViewLoaded(object sender, RoutedEventArgs e)
    {
      base.OnViewLoaded(sender, e);

      Model.ViewLoaded(Map);
      RegisterEventHandlers();
      SetEntities(Model.Positions);
    }

    /// <summary>
    /// Undoes OnViewLoaded in reverse order, with the base class unloaded last.
    /// </summary>
    protected override void OnViewUnloaded(object sender, RoutedEventArgs e)
    {
      Model.ViewUnloaded();
      UnregisterEventHandlers();

      base.OnViewUnloaded(sender, e);
    }

    /// <summary>
    /// Returns false when the position is hidden.
    /// </summary>
    protected override bool DrawEntity(DrawingVisual visual, GpsPosition position)
    {
      if (ReferenceEquals(position, _root.HighlightedObject))
      {
        MoveToFront(visual);
      }

      // The context is opened before the visibility checks, so an early return closes it empty and
      // clears what the visual showed before.
      using (DrawingContext dc = visual.RenderOpen())
      {
        // Draw only the unit positions that have related data. 

        if (position.Device.Unit != null && !position.Device.Unit.ShowRelatedData)
        {
          return false;
        }

        // Hides every position at once when the map view is above the height limit.
        if (Map.ViewState.HeightAboveGround > MaximumHeightAboveGround)
        {
          return false;
        }

        // Positions dated after the display time are not shown yet.
        if (position.UtcDate > _root.MaximumUtcDisplayTime)
        {
          return false;
        }

        // Example: with TailDuration 60 s, a position 90 s before the display time is hidden, and
        // one 30 s before is drawn.
        if (_root.MaximumUtcDisplayTime - position.UtcDate > Map.TailDuration)
        {
          return false;
        }

        var renderPosition = GetRenderPosition(position.GetLocation(Map.Srs));

        // The radius-4 ring is drawn first, so the radius-3 fix dot covers it and leaves a
        // one-unit grey rim.
        if (position.LockType > 0)
        {
          dc.DrawEllipse(_lockedBrush, null, renderPosition, 4, 4);
        }

        dc.DrawEllipse(GetBrush(position), null, renderPosition, 3, 3);
      }
      return true;
    }

    #endregion

    #region Implementation

    private void RegisterEventHandlers()
    {
      _root.TimeModeChanged += _root_TimeModeChanged;
      _root.ReplayTimeChanged += _root_ReplayTimeChanged;
      Map.TailDurationChanged += Map_TailDurationChanged;
      Model.UnitShowRelatedDataChanged += Model_UnitShowRelatedDataChanged;
    }

    private void UnregisterEventHandlers()
    {
      _root.TimeModeChanged -= _root_TimeModeChanged;
      _root.ReplayTimeChanged -= _root_ReplayTimeChanged;
      Map.TailDurationChanged -= Map_TailDurationChanged;
      Model.UnitShowRelatedDataChanged -= Model_UnitShowRelatedDataChanged;
    }

    /// <summary>
    /// FixType is an int compared with the enum's values. Any value not listed falls through to
    /// white.
    /// </summary>
    private Brush GetBrush(GpsPosition position)
    {
      switch (position.FixType)
      {
        case (int)RtklibFixType.NoFix:
          return _noFixBrush;

        case (int)RtklibFixType.Fix2d:
          return _2dBrush;

        case (int)RtklibFixType.Fix3d:
          return _3dBrush;

        case (int)RtklibFixType.Dgps:
          return _dgpsbrush;

        case (int)RtklibFixType.Rtk:
          return _rtkBrush;

        case (int)RtklibFixType.RtkFloat:
          return _rtkFloatBrush;

        case (int)RtklibFixType.Dr:
          return _deadReckoningBrush;
      }
      return _unknownFixTypeBrush;
    }

    /// <summary>
    /// After a mode switch the previous replay time no longer applies, so the next replay change
    /// does a full redraw.
    /// </summary>
    private void _root_TimeModeChanged(object sender, EventArgs e)
    {
      _lastUtcDisplayTime = null;
    }

    /// <summary>
    /// Only past-mode replay is handled. Example: last time 100 s, new 105 s, tail 60 s; it redraws
    /// the positions dated 40–45 s, at the tail's start, and 100–105 s, at its head.
    /// </summary>
    private void _root_ReplayTimeChanged(object sender, EventArgs e)
    {
      if (_root.TimeMode == TimeMode.Past)
      {
        if (_lastUtcDisplayTime != null)
        {
          var newEntities = Model.Positions
              .Where(ent =>
                  (ent.UtcDate).IsBetween(_lastUtcDisplayTime.Value - Map.TailDuration, _root.UtcReplayTime - Map.TailDuration)
                  || (ent.UtcDate).IsBetween(_lastUtcDisplayTime.Value, _root.UtcReplayTime));

          DrawEntities(newEntities);
        }
        else
        {
          DrawAllVisuals();
        }
        _lastUtcDisplayTime = _root.UtcReplayTime;
      }
    }

    private void Map_TailDurationChanged(object sender, EventArgs e)
    {
      // Every position's visibility depends on TailDuration, so a full redraw is requested instead
      // of a partial one.
      DispatchDrawAllVisuals(TimeSpan.FromSeconds(1));
    }

    private void Model_UnitShowRelatedDataChanged(object sender, UnitChangedEventArgs e)
    {
      // Matches by reference, so only positions of the unit that changed are redrawn.
      var entities = Model.Positions.Where(ent => ReferenceEquals(ent.Device.Unit, e.Unit));
      DrawEntities(entities);
    }

    #endregion
  }
}
