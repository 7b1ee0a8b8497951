/*
 * Map overlay that draws each unit's recent GPS trail as polylines. The constructor prepares
 * frozen pens from a brush palette, and a trail's colour is chosen by the device id modulo the
 * palette length. DrawEntity walks the device's stored positions inside the tail window up to the
 * display time. It splits the trail into four geometries by highlight and reversing state, draws
 * the reversing ones at half opacity and moves highlighted visuals to the front. The presenter
 * drives Redraw and RedrawTrail, and load and unload hook the tail duration event and the
 * presenter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	/// <summary>
	/// Interaction logic for PositionHistoryMapOverlayView.xaml
	/// </summary>
	internal partial class PositionHistoryMapOverlayView : VisualMapOverlayBase<Unit>, IPositionHistoryMapOverlayView
	{
		public PositionHistoryMapOverlayView()
		{
			InitializeComponent();

			_brush = FindResource(Sylar.Infrastructure.ResourceKeys.HudTextBrushKey) as Brush;
			_highlightBrush = FindResource(Sylar.Infrastructure.ResourceKeys.HudHighlightBrushKey) as Brush;
			_unitBrushArray = FindResource(Sylar.Infrastructure.ResourceKeys.UnitBrushArrayKey) as Brush[];
			// Both pen arrays are indexed like the brush array: 1.5-wide pens for forward travel
			// and 1-wide pens for reversing.
			_unitPenArray = _unitBrushArray.Select(b => { var pen = new Pen(b, 1.5); pen.Freeze(); return pen; }).ToArray();
			_unitReversingPenArray = _unitBrushArray.Select(b => { var pen = new Pen(b, 1); pen.Freeze(); return pen; }).ToArray();
			_highlightPen = new Pen(_highlightBrush, 2);

			// A pen can be frozen only when its brush can be, so the check covers a resource brush
			// that cannot be frozen.
			if (_highlightPen.CanFreeze)
				_highlightPen.Freeze();
			
			_highlightReversingPen = new Pen(_highlightBrush, 2);

			if (_highlightReversingPen.CanFreeze)
				_highlightReversingPen.Freeze();
		}

		public PositionHistoryMapOverlayPresenter Presenter { get; set; }

		protected override void OnViewLoaded(object sender, RoutedEventArgs e)
		{
			base.OnViewLoaded(sender, e);
			// Presenter must be assigned before the view loads. Handlers are registered before the
			// presenter's ViewLoaded, and unloading undoes them in reverse order.
			RegisterEventHandlers();
			Presenter.ViewLoaded();
		}

		protected override void OnViewUnloaded(object sender, RoutedEventArgs e)
		{
			Presenter.ViewUnloaded();
			UnregisterEventHandlers();
			base.OnViewUnloaded(sender, e);
		}

		private Brush _brush;
		private Brush _highlightBrush;
		private Brush[] _unitBrushArray;
		private Pen[] _unitPenArray;
		private Pen[] _unitReversingPenArray;
		private Pen _highlightPen;
		private Pen _highlightReversingPen;
		/// <summary>
		/// Trails are not drawn when the map's height above ground exceeds this value.
		/// </summary>
		private static double draw_below = 50000;

		private Brush GetBrush(long identifier, bool isSelected, bool isHeighlighted)
		{
			if (isHeighlighted)
				return _highlightBrush;

			if (isSelected)
				return _brush;

			// Example: id -7 with a 5-brush palette gives index 7 % 5 = 2.
			return _unitBrushArray[Math.Abs(identifier) % _unitBrushArray.Length];
		}

		private Pen GetPen(long identifier, bool isReversing, bool isHeighlighted)
		{
			if (isReversing)
			{
				if (isHeighlighted)
					return _highlightReversingPen;

				return _unitReversingPenArray[Math.Abs(identifier) % _unitReversingPenArray.Length];
			}

			if (isHeighlighted)
				return _highlightPen;

			return _unitPenArray[Math.Abs(identifier) % _unitPenArray.Length];
		}

		/// <summary>
		/// A point is highlighted when the highlighted object belongs to this unit. If that object
		/// also has a time span, only timestamps in [start, end) count, and a missing start or end
		/// leaves that side open.
		/// </summary>
		public bool GetIsHighlighted(Unit unit, DateTime utcTimeStamp)
		{
			var unitHighlighted = Root.Instance.HighlightedObject as IHaveUnit;

			if (unitHighlighted != null
				&& unitHighlighted.Unit == unit)
			{
				var timeSpanHighlighted = Root.Instance.HighlightedObject as IHaveTimeSpan;

				if (timeSpanHighlighted != null)
				{
					if (utcTimeStamp >= timeSpanHighlighted.UtcStart.GetValueOrDefault(DateTime.MinValue)
						&& utcTimeStamp < timeSpanHighlighted.UtcEnd.GetValueOrDefault(DateTime.MaxValue))
					{
						return true;
					}
				}
				else
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// cos t·cos h + sin t·sin h equals cos(t − h), so a position counts as reversing when
		/// track and heading differ by more than 90°. For example, track 0 and heading 180 give −1
		/// (reversing), while track 10 and heading 80 give cos 70° ≈ 0.34 (forward).
		/// </summary>
		public bool GetIsReversing(GpsPosition position)
		{
			if (position.Track.HasValue
				&& position.Heading.HasValue
				&& position.Track != position.Heading)
			{
				var track = position.Track.Value;
				var heading = position.Heading.Value;

				const double DegreesToRadians = Math.PI / 180;

				var cos = Math.Cos(track * DegreesToRadians) * Math.Cos(heading * DegreesToRadians);
				var sin = Math.Sin(track * DegreesToRadians) * Math.Sin(heading * DegreesToRadians);

				if (cos + sin < 0)
					return true;
			}

			return false;
		}

		protected override bool DrawEntity(DrawingVisual visual, Unit unit)
		{
			var isForground = false;

			using (var context = visual.RenderOpen())
			{
				// Returning inside the using block still closes the drawing context, leaving the
				// visual empty and reporting false.
				if (!unit.ShowRelatedData)
					return false;

				if (Map.ViewState.HeightAboveGround > draw_below)
					return false;

				// The device is found by exact name match with the unit; with no match nothing is
				// drawn.
				var device = ServerRoot.Instance.MasterData.Devices.FirstOrDefault(d => d.Name.Equals(unit.Name));

				if (device == null)
					return false;

				var positions = ServerRoot.Instance.GetDeviceData(device).Positions.Values;

				var unitGeometry = new StreamGeometry { FillRule = FillRule.EvenOdd };
				var unitReversingGeometry = new StreamGeometry { FillRule = FillRule.EvenOdd };
				var highlightGeometry = new StreamGeometry { FillRule = FillRule.EvenOdd };
				var highlightReversingGeometry = new StreamGeometry { FillRule = FillRule.EvenOdd };

				using (var unitGeometryContext = unitGeometry.Open())
				{
					using (var unitReversingGeometryContext = unitReversingGeometry.Open())
					{
						using (var highlightGeometryContext = highlightGeometry.Open())
						{
							using (var higlightReversingGeometryContext = highlightReversingGeometry.Open())
							{
								GpsPosition lastPosition = null;
								var lastPoint = new Point();
								var isCurPointReversing = false;
								var isCurPointHighlighted = false;
								var trackIndex = 0;

								foreach (var position in positions)
								{
									// Positions older than TailDuration before the display time
									// are skipped. The loop stops at the first position after the
									// display time, so any entries after it are never examined.
									if (Root.Instance.MaximumUtcDisplayTime - position.UtcDate > Map.TailDuration)
										continue;

									if (position.UtcDate > Root.Instance.MaximumUtcDisplayTime)
										break;

									// Only positions with a fix and coordinates representable in
									// the map's SRS contribute points.
									if (position.FixType != (int)GpsFixType.None
										&& position.Latitude.HasValue
										&& position.Longitude.HasValue
										&& position.HasLocation(Map.Srs))
									{
										var curPoint = GetRenderPosition((Point)position.GetLocation(Map.Srs));

										if (trackIndex == 0)
											lastPoint = curPoint;

										var curPointHighlighted = GetIsHighlighted(unit, position.UtcDate);
										isForground |= curPointHighlighted;

										var curPointReversing = GetIsReversing(position);

										if (trackIndex > 0)
										{
											// A segment is added only once the point is more than
											// 3 render units from the last drawn point. Until then
											// lastPoint stays put, so small moves add up: steps of
											// 2 and 2 draw one segment at the second point.
											if ((curPoint - lastPoint).Length > 3)
											{
												// The segment ending at curPoint goes into the
												// geometry of the state of the run so far, not the
												// new point's state.
												if (isCurPointHighlighted)
												{
													if (isCurPointReversing)
														higlightReversingGeometryContext.LineTo(curPoint, true, true);
													else
														highlightGeometryContext.LineTo(curPoint, true, true);
												}
												else
												{
													if (isCurPointReversing)
														unitReversingGeometryContext.LineTo(curPoint, true, true);
													else
														unitGeometryContext.LineTo(curPoint, true, true);
												}

												lastPoint = curPoint;
											}
										}

										// On the first point, or when the highlight or reversing
										// state changes, a new figure starts at lastPoint in the
										// new state's geometry, so the trail continues without a
										// gap.
										if (trackIndex == 0
											|| curPointHighlighted != isCurPointHighlighted
											|| curPointReversing != isCurPointReversing)
										{
											if (curPointHighlighted)
											{
												if (curPointReversing)
												{
													higlightReversingGeometryContext.BeginFigure(lastPoint, false, false);
												}
												else
												{
													highlightGeometryContext.BeginFigure(lastPoint, false, false);
												}
											}
											else
											{
												if (curPointReversing)
												{
													unitReversingGeometryContext.BeginFigure(lastPoint, false, false);
												}
												else
												{
													unitGeometryContext.BeginFigure(lastPoint, false, false);
												}
											}

											isCurPointHighlighted = curPointHighlighted;
											isCurPointReversing = curPointReversing;
										}

										trackIndex++;
										lastPosition = position;
									}
								}

								// If the unit's live position is newer than the last stored point
								// and not past the display time, one final segment joins the trail
								// to it. Reversing is judged with the same cosine test.
								if (lastPosition != null)
								{
									if (unit.Position != null)
									{
										if (unit.Position.Value.UtcTimestamp > lastPosition.UtcDate)
										{
											if (unit.Position.Value.UtcTimestamp <= Root.Instance.MaximumUtcDisplayTime)
											{
												var curPoint = GetRenderPosition((Point)unit.GetLocation(Map.Srs));
												var curPointHighlighted = GetIsHighlighted(unit, unit.Position.Value.UtcTimestamp);
												var curPointReversing = unit.Position.Value.Track != unit.Position.Value.Heading &&
												                        Math.Cos(unit.Position.Value.Track*Math.PI/180)*Math.Cos(unit.Position.Value.Heading*Math.PI/180) +
												                        Math.Sin(unit.Position.Value.Track*Math.PI/180)*Math.Sin(unit.Position.Value.Heading*Math.PI/180) < 0;

												if (curPointHighlighted)
												{
													if (curPointReversing)
													{
														higlightReversingGeometryContext.BeginFigure(lastPoint, false, false);
														higlightReversingGeometryContext.LineTo(curPoint, true, true);
													}
													else
													{
														highlightGeometryContext.BeginFigure(lastPoint, false, false);
														highlightGeometryContext.LineTo(curPoint, true, true);
													}
												}
												else
												{
													if (curPointReversing)
													{
														unitReversingGeometryContext.BeginFigure(lastPoint, false, false);
														unitReversingGeometryContext.LineTo(curPoint, true, true);
													}
													else
													{
														unitGeometryContext.BeginFigure(lastPoint, false, false);
														unitGeometryContext.LineTo(curPoint, true, true);
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}

				// Forward geometries are drawn at full opacity, then reversing ones inside
				// PushOpacity(0.5), which Pop ends.
				unitGeometry.Freeze();
				context.DrawGeometry(null, GetPen(device.Id, false, false), unitGeometry);

				highlightGeometry.Freeze();
				context.DrawGeometry(null, GetPen(device.Id, false, true), highlightGeometry);

				context.PushOpacity(0.5);

				unitReversingGeometry.Freeze();
				context.DrawGeometry(null, GetPen(device.Id, true, false), unitReversingGeometry);

				highlightReversingGeometry.Freeze();
				context.DrawGeometry(null, GetPen(device.Id, true, true), highlightReversingGeometry);

				context.Pop();
			}

			// Runs after the drawing context has closed, and lifts any trail with a highlighted
			// point above the others.
			if (isForground)
				MoveToFront(visual);

			return true;
		}

		public void Redraw()
		{
			DrawAllVisuals();
		}

		public void RedrawTrail(IEnumerable<Unit> units)
		{
			DrawEntities(units);
		}

		private void RegisterEventHandlers()
		{
			Map.TailDurationChanged += Map_TailDurationChanged;
		}

		private void UnregisterEventHandlers()
		{
			Map.TailDurationChanged -= Map_TailDurationChanged;
		}

		private void Map_TailDurationChanged(object sender, EventArgs e)
		{
			// A new tail duration changes every trail's window, so all visuals are redrawn through
			// DispatchDrawAllVisuals with a one-second span.
			DispatchDrawAllVisuals(TimeSpan.FromSeconds(1));
		}

		void IPositionHistoryMapOverlayView.SetEntities(ObservableCollection<Unit> units)
		{
			SetEntities(units);
		}
	}
}
