/*
 * Draws the measuring overlay between the press point and the latest cursor point. The overlay has
 * a filled rectangle, a circle whose radius is their screen distance, a connecting line, end dots,
 * a bearing arc labelled in degrees, and the map distance in the SRS units at the line's midpoint.
 * MapMeasureTool creates it on press and calls MouseMove on each move, which converts the cursor
 * to map coordinates and requests a redraw. The tool removes it on release. Brushes and pens are
 * looked up in application resources on first use.
 */
using valtaZo.Sylar.Infrastructure;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace valtaZo.Sylar.Common
{
    internal class MapRulerAdorner : Adorner
    {
        private readonly Map _map;
        /// <summary>
        /// False until the first MouseMove, so OnRender draws nothing until a second point exists.
        /// </summary>
        private bool _currentMousePositionSet;

        Point _leftMouseDownPosition;   // position of the control
        Point _leftMouseDownMapPosition;
        Point _currentMousePosition;    // position of the control
        Point _currentMouseMapPosition;

        /// <summary>
        /// Lazy defers each resource lookup to the first render, so the resources only need to
        /// exist by then.
        /// </summary>
        private readonly Lazy<Brush> _hudBrush = new Lazy<Brush>(() => Application.Current.FindResource(Infrastructure.ResourceKeys.HudBrushKey) as Brush);
        private readonly Lazy<Brush> _hudTextBrush = new Lazy<Brush>(() => Application.Current.FindResource(Infrastructure.ResourceKeys.HudTextBrushKey) as Brush);
        private readonly Lazy<Brush> _hudFillBrush = new Lazy<Brush>(() => Application.Current.FindResource(Infrastructure.ResourceKeys.HudFillBrushKey) as Brush);
        private readonly Lazy<Brush> _hudHighlightBrush = new Lazy<Brush>(() => Application.Current.FindResource(Infrastructure.ResourceKeys.HudHighlightBrushKey) as Brush);
        private readonly double _fontSize = 15;

        private readonly Lazy<Pen> _hudPen = new Lazy<Pen>(() =>
        {
            var pen = new Pen(Application.Current.FindResource(Infrastructure.ResourceKeys.HudTextBrushKey) as Brush, 1);
            // A frozen pen cannot change, so WPF stops tracking it for changes and it renders more
            // cheaply.
            if (pen.CanFreeze)
                pen.Freeze();

            return pen;
        });

        private readonly Lazy<Pen> _hudBorderPen = new Lazy<Pen>(() =>
        {
            var pen = new Pen(Application.Current.FindResource(Infrastructure.ResourceKeys.HudBorderBrushKey) as Brush, 1);
            if (pen.CanFreeze)
                pen.Freeze();

            return pen;
        });

        public MapRulerAdorner(UIElement adornedElement, Map map, Point leftMouseDownPosition, Point leftMouseDownUtmPosition)
            : base(adornedElement)
        {
            _map = map;
            _leftMouseDownPosition = leftMouseDownPosition;
            _leftMouseDownMapPosition = leftMouseDownUtmPosition;
        }

        public void MouseMove(MouseEventArgs e)
        {
            _currentMousePosition = e.GetPosition(AdornedElement);
            // Converted with the map's view at the time of the move, which sets the distance and
            // angle shown.
            _currentMouseMapPosition = _map.GetMapPosition(_currentMousePosition);

            _currentMousePositionSet = true;

            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            if (!_currentMousePositionSet)
                return;

            // vector is in screen pixels and sizes the drawing; mapDelta is in map units and feeds
            // both labels.
            var vector = _currentMousePosition - _leftMouseDownPosition;
            var mapDelta = _currentMouseMapPosition - _leftMouseDownMapPosition;

            dc.DrawRectangle(_hudFillBrush.Value, _hudPen.Value, new Rect(_leftMouseDownPosition, _currentMousePosition));
            dc.DrawEllipse(null, _hudPen.Value, _leftMouseDownPosition, vector.Length, vector.Length);
            dc.DrawLine(_hudPen.Value, _leftMouseDownPosition, _currentMousePosition);

            dc.DrawEllipse(_hudHighlightBrush.Value, null, _currentMousePosition, 2, 2);
            dc.DrawEllipse(_hudHighlightBrush.Value, null, _leftMouseDownPosition, 2, 2);

            // Atan2 receives (X, Y), not (Y, X), giving a clockwise angle measured from +Y. A
            // delta of (1, 0) gives 90°, (0, -1) gives 180°, and (-1, 0) gives -90°, which becomes
            // 270° so the range runs from 0 up to 360°.
            var angle = Math.Atan2(mapDelta.X, mapDelta.Y);
            if (angle < 0)
            {
                angle += 2 * Math.PI;
            }

            var pathFigure = new PathFigure();
            // The arc radius is a quarter of the screen length, capped at 40 pixels; a 100-pixel
            // drag gives 25.
            var radius = Math.Min(vector.Length / 4.0, 40);
            // The arc starts straight above the press point (screen Y grows downward) and sweeps
            // clockwise to the angle. Beyond 180° the large-arc flag makes WPF take the longer way
            // round. At 90° with radius 25 it ends 25 pixels to the right.
            pathFigure.StartPoint = _leftMouseDownPosition + new Vector(0, -radius);
            pathFigure.Segments.Add(
                new ArcSegment(
                    _leftMouseDownPosition + new Vector(Math.Sin(angle) * radius, -Math.Cos(angle) * radius),
                    new Size(radius, radius),
                    0.0,
                    angle > Math.PI,
                    SweepDirection.Clockwise,
                    true
                )
            );

            var geometry = new PathGeometry();
            geometry.Figures.Add(pathFigure);
            dc.DrawGeometry(null, _hudPen.Value, geometry);

            // Upward reference line for zero degrees, 1.5 times the arc radius.
            dc.DrawLine(_hudPen.Value, _leftMouseDownPosition, _leftMouseDownPosition + new Vector(0, -radius * 1.5));

            var text = $"{angle * 180 / Math.PI:F2}°";
            // The angle label's corner sits on the arc's bisector, halfway through the sweep.
            var origin = _leftMouseDownPosition + new Vector(Math.Sin(angle / 2) * radius, -Math.Cos(angle / 2) * radius);
            var formattedText = new FormattedText(
                text,
                Thread.CurrentThread.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface("Verdana"),
                _fontSize,
                _hudTextBrush.Value);

            // Background box sized to the measured text, so the label stays readable over the map.
            dc.DrawRectangle(_hudBrush.Value, _hudBorderPen.Value, new Rect(origin.X, origin.Y, formattedText.Width, formattedText.Height));
            dc.DrawText(formattedText, origin);

            var center = _leftMouseDownPosition + 0.5 * vector;
            // The distance is the Euclidean length of the map delta: a delta of (3, 4) shows 5.00
            // followed by the SRS unit abbreviation, formatted with the current culture.
            text = $"{mapDelta.Length:F2} {_map.Srs.UnitAbbreviation}";
            formattedText = new FormattedText(
                text,
                Thread.CurrentThread.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface("Verdana"),
                _fontSize,
                _hudTextBrush.Value);

            dc.DrawRectangle(_hudBrush.Value, _hudBorderPen.Value, new Rect(center.X, center.Y, formattedText.Width, formattedText.Height));
            dc.DrawText(formattedText, center);
        }
    }
}
