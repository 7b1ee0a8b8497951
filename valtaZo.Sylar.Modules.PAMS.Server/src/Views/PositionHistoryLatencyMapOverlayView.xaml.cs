/*
 * Map overlay that draws GPS positions as fading circles coloured by latency, meaning the time
 * between a position's UtcDate and its UtcCreated. The base class calls DrawEntity for each
 * position and hides any position it returns false for. Changes to time mode, replay time, tail
 * duration, a unit's related-data flag and the latency settings are followed, and only the
 * positions that may have changed are redrawn. Model must be injected before the view loads,
 * because loading reads Model.Settings when it subscribes.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	using System;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;

	using valtaZo.Sylar.Common;
	using valtaZo.Sylar.Infrastructure;
	using Microsoft.Practices.Unity;

	internal partial class PositionHistoryLatencyMapOverlayView : VisualMapOverlayBase<GpsPosition>
	{
		private readonly ITimeService _timeService;
		private readonly Root _root;
		private Brush _okBrush;
		private Brush _warningBrush;
		private Brush _errorBrush;
		/// <summary>
		/// The replay time of the last incremental redraw. It is null after a time mode change, so
		/// the next replay change redraws everything.
		/// </summary>
		private DateTime? _lastUtcDisplayTime;
		/// <summary>
		/// The threshold applied last, which starts at zero. Together with the new threshold it
		/// marks the band of positions whose visibility changes.
		/// </summary>
		private TimeSpan _lastLatencyThreshold;

		public static double MaximumHeightAboveGround = 50000;
		/// <summary>
		/// A latency under OkLatency is drawn green, under WarningLatency yellow, and from
		/// WarningLatency up red.
		/// </summary>
		public static TimeSpan OkLatency = TimeSpan.FromMinutes(1);
		public static TimeSpan WarningLatency = TimeSpan.FromMinutes(5);
		public static double PointRadius = 20;

		public PositionHistoryLatencyMapOverlayView(ITimeService timeService, Root root)
		{
			_timeService = timeService;
			_root = root;

			InitializeComponent();

			// Each brush fades from a coloured centre to transparent. The red one starts fully
			// opaque and the others half transparent. Freezing makes them unmodifiable, so the
			// shared instances can be reused for every point.
			_okBrush = new RadialGradientBrush(new Color() { A = 0x88, R = 0x00, G = 0xFF, B = 0x00 }, new Color() { A = 0x00, R = 0x00, G = 0xFF, B = 0x00 });
			_okBrush.Freeze();

			_warningBrush = new RadialGradientBrush(new Color() { A = 0x88, R = 0xFF, G = 0xFF, B = 0x00 }, new Color() { A = 0x00, R = 0xFF, G = 0xFF, B = 0x00 });
			_warningBrush.Freeze();

			_errorBrush = new RadialGradientBrush(new Color() { A = 0xFF, R = 0xFF, G = 0x00, B = 0x00 }, new Color() { A = 0x00, R = 0xFF, G = 0x00, B = 0x00 });
			_errorBrush.Freeze();
		}

		protected override void OnViewLoaded(object sender, RoutedEventArgs e)
		{
			base.OnViewLoaded(sender, e);

			// The model loads Settings for this map before RegisterEventHandlers subscribes to
			// Settings.PropertyChanged. Reversing the order would subscribe on null settings.
			Model.ViewLoaded(Map);
			RegisterEventHandlers();
		}

		protected override void OnViewUnloaded(object sender, RoutedEventArgs e)
		{
			// Handlers are detached before the base unload runs, using the same Settings instance
			// they were attached to.
			Model.ViewUnloaded();
			UnregisterEventHandlers();

			base.OnViewUnloaded(sender, e);
		}

		private void RegisterEventHandlers()
		{
			_root.TimeModeChanged += _root_TimeModeChanged;
			_root.ReplayTimeChanged += _root_ReplayTimeChanged;
			Map.TailDurationChanged += Map_TailDurationChanged;
			Model.UnitShowRelatedDataChanged += Model_UnitShowRelatedDataChanged;
			Model.Settings.PropertyChanged += Settings_PropertyChanged;
		}

		private void UnregisterEventHandlers()
		{
			_root.TimeModeChanged -= _root_TimeModeChanged;
			_root.ReplayTimeChanged -= _root_ReplayTimeChanged;
			Map.TailDurationChanged -= Map_TailDurationChanged;
			Model.UnitShowRelatedDataChanged -= Model_UnitShowRelatedDataChanged;
			Model.Settings.PropertyChanged -= Settings_PropertyChanged;
		}

		/// <summary>
		/// Checks run in order: unit hidden, view too high, position after the display time,
		/// position older than the tail, then latency below the threshold. Any of them hides the
		/// point, and only a point that passes all of them is drawn and makes the method return
		/// true.
		/// </summary>
		protected override bool DrawEntity(DrawingVisual visual, GpsPosition position)
		{
			using (var context = visual.RenderOpen())
			{
				// don't display the point if not displaying related data
				if (position.Device.Unit != null && !position.Device.Unit.ShowRelatedData)
					return false;

				// don't display points when the view is too high
				if (Map.ViewState.HeightAboveGround > MaximumHeightAboveGround)
					return false;

				// don't display in the future relative to the replay time
				if (position.UtcDate > _root.MaximumUtcDisplayTime)
					return false;

				// don't display points that are too old
				if (_root.MaximumUtcDisplayTime - position.UtcDate > Map.TailDuration)
					return false;

				// point radius in meters
				var radius = PointRadius / Map.GetGroundResolution();

				// latency
				var latency = position.UtcCreated - position.UtcDate;
				// A position created before its recorded date would give a negative latency. It is
				// treated as zero, which puts it in the green band.
				if (latency < TimeSpan.Zero)
					latency = TimeSpan.Zero;

				// hide the point if it's latency is below the threshold
				if (latency.TotalSeconds < Model.Settings.LatencyThreshold)
					return false;

				// get the latency color
				Brush brush;
				// With a 90 s latency, the value is not under 1 min but is under 5 min, so the
				// yellow brush is used.
				if (latency < OkLatency)
					brush = _okBrush;
				else if (latency < WarningLatency)
					brush = _warningBrush;
				else
					brush = _errorBrush;

				// determine point location
				var point = GetRenderPosition(position.GetLocation(Map.Srs));

				// No pen is given, and equal radii make a filled circle centred on the projected
				// location.
				context.DrawEllipse(brush, null, point, radius, radius);
			}

			return true;
		}

		/// <summary>
		/// Clearing the last time makes the next replay change do a full redraw, because the
		/// incremental range would not apply across modes.
		/// </summary>
		private void _root_TimeModeChanged(object sender, EventArgs e)
		{
			// reset the last utc time
			_lastUtcDisplayTime = null;
		}

		/// <summary>
		/// Only replay mode redraws incrementally. It redraws positions in the slice leaving the
		/// tail window and in the slice entering it. With a last time of 10:00, a new time of 10:02
		/// and a 5 min tail, the slices are 9:55 to 9:57 and 10:00 to 10:02.
		/// </summary>
		private void _root_ReplayTimeChanged(object sender, EventArgs e)
		{
			// if in replay mode
			if (_root.TimeMode == TimeMode.Past)
			{
				// if we have a last utc display time
				if (_lastUtcDisplayTime.HasValue)
				{
					// get the entities that span the last display range to the new display range
					var visibleEntities =
						from ent in Model.Positions
						where
						ent.UtcDate.IsBetween(_lastUtcDisplayTime.Value - Map.TailDuration, _root.UtcReplayTime - Map.TailDuration)
						||
						ent.UtcDate.IsBetween(_lastUtcDisplayTime.Value, _root.UtcReplayTime)
						select ent;

					// draw the entities
					DrawEntities(visibleEntities);
				}
				else
				{
					// Without a previous replay time there is no range to diff against, so every
					// position is redrawn.
					DrawAllVisuals();
				}

				// update the last display utc time
				_lastUtcDisplayTime = _root.UtcReplayTime;
			}
		}

		private void Map_TailDurationChanged(object sender, EventArgs e)
		{
			// redraw all positions after a delay
			DispatchDrawAllVisuals(TimeSpan.FromSeconds(1));
		}

		/// <summary>
		/// Only positions whose device belongs to the toggled unit are redrawn. DrawEntity then
		/// applies the unit's new ShowRelatedData.
		/// </summary>
		private void Model_UnitShowRelatedDataChanged(object sender, UnitChangedEventArgs e)
		{
			// find the positions related to the unit
			var visibleEntities =
				from ent in Model.Positions
				where ent.Device.Unit == e.Unit
				select ent;

			// draw the entities
			DrawEntities(visibleEntities);
		}

		private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Any settings property change is handled this way. LatencyThreshold is read as
			// seconds.
			var newLatencyThreshold = TimeSpan.FromSeconds(Model.Settings.LatencyThreshold);

			var minThreshold = _lastLatencyThreshold < newLatencyThreshold ? _lastLatencyThreshold : newLatencyThreshold;
			var maxThreshold = _lastLatencyThreshold < newLatencyThreshold ? newLatencyThreshold : _lastLatencyThreshold;

			// Only positions whose latency lies between the old and new thresholds can change
			// visibility. Moving from 30 s to 60 s redraws positions with latencies from 30 s to
			// 60 s.
			var visibleEntities = from ent in Model.Positions where ent.Latency >= minThreshold && ent.Latency <= maxThreshold select ent;
			DrawEntities(visibleEntities);

			_lastLatencyThreshold = newLatencyThreshold;
		}

		/// <summary>
		/// The setter stores the model as DataContext and then reads Positions back through the
		/// getter to hand them to the base as the entities to draw. The injected value must
		/// therefore be this view model type.
		/// </summary>
		[Dependency]
		public PositionHistoryLatencyMapOverlayViewModel Model
		{
			get
			{
				return DataContext as PositionHistoryLatencyMapOverlayViewModel;
			}
			set
			{
				DataContext = value;

				SetEntities(Model.Positions);
			}
		}
	}
}
