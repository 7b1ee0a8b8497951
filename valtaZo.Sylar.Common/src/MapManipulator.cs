/*
 * Turns keyboard, mouse and touch input over a transparent grid into changes to the view of a
 * bound Map: zoom through HeightAboveGround, panning through ViewState.LookAt, and recentering on
 * double-click. A left press records the cursor position, its map position and a clone of the
 * ViewState. Later mouse moves measure the drag against that recorded view, and button-up clears
 * it to end the drag. Touch manipulation works the same way: it records a starting view at
 * ManipulationStarted and applies cumulative totals to it. Size changes are pushed to Map.ViewSize
 * so that the position conversions in the mouse handlers match the control's current size.
 */
using valtaZo.Sylar.Infrastructure;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System;

namespace valtaZo.Sylar.Common
{
    [ContentProperty("Children")]
    public class MapManipulator : Grid
    {
        #region Dependency Properties

        /// <summary>
        /// Registered without metadata, so these properties default to null, and the handlers that
        /// use Map or the home box check for null first.
        /// </summary>
        public static readonly DependencyProperty MapProperty = DependencyProperty.Register
        (
            nameof(Map),
            typeof(Map),
            typeof(MapManipulator)
        );

        public static readonly DependencyProperty HomeBoundingBoxProperty = DependencyProperty.Register
        (
            nameof(HomeBoundingBox),
            typeof(BoundingBox),
            typeof(MapManipulator)
        );

        public static readonly DependencyProperty HomeBoundingBoxSrsProperty = DependencyProperty.Register
        (
            nameof(HomeBoundingBoxSrs),
            typeof(SpatialReferenceSystemInfo),
            typeof(MapManipulator)
        );

        public Map Map
        {
            get => GetValue(MapProperty) as Map;
            set => SetValue(MapProperty, value);
        }

        public BoundingBox HomeBoundingBox
        {
            get => GetValue(HomeBoundingBoxProperty) as BoundingBox;
            set => SetValue(HomeBoundingBoxProperty, value);
        }
        
        public SpatialReferenceSystemInfo HomeBoundingBoxSrs
        {
            get => GetValue(HomeBoundingBoxSrsProperty) as SpatialReferenceSystemInfo;
            set => SetValue(HomeBoundingBoxSrsProperty, value);
        }

        #endregion Dependency Properties

        /// <summary>
        /// Drag state written by the preview left-press handler. _leftMouseDownViewState also acts
        /// as the drag-in-progress flag: it is set on press and cleared on button-up.
        /// </summary>
        private Point _leftMouseDownViewPosition;
        private Point _leftMouseDownMapPosition;
        private ViewState _leftMouseDownViewState;
        private SpatialReferenceSystemInfo _leftMouseDownSrs;
        private bool _draged;

        /// <summary>
        /// Recorded once per manipulation. OnManipulationDelta rebuilds the view from these values
        /// plus cumulative totals, so each delta event starts from the same base.
        /// </summary>
        private ViewState _manipulationStartedViewState;
        private Point _manipulationStartedOrigin;
        private double _manipulationStartedGroundResolution;

        public MapManipulator()
        {
            // WPF raises the Manipulation* touch events handled below only when this is true.
            IsManipulationEnabled = true;

            // A transparent brush makes the empty grid area hit-testable, unlike a null
            // background, so mouse events arrive across the whole surface.
            Background = Brushes.Transparent;
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            if ((Map != null))
            {
                // MapHelper.GetMapPosition receives this size in the mouse handlers to convert
                // screen points into map points.
                Map.ViewSize = sizeInfo.NewSize;
            }
        }

        /// <summary>
        /// Handle Keyboard to enable MapView control for keyboard control.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // handled stays true only when a recognized key changed the view; other keys, or a
            // missing Map, leave the event for other elements.
            bool handled = false;

            if (Map != null)
            {
                var _ = Map.GetBoundingBox();
                handled = true;

                // Minus raises the view by 10% (1000 -> 1100) and plus divides it by 1.1 (1100 ->
                // 1000), so the two keys undo each other exactly.
                if ((e.Key == Key.Subtract) || (e.Key == Key.OemMinus))
                {
                    RelativeChangeHeightAboveGround(0.1);
                }
                else if ((e.Key == Key.Add) || (e.Key == Key.OemPlus))
                {
                    RelativeChangeHeightAboveGround(-0.1);
                }
                else if (e.Key == Key.Left)
                {
                    // Arrow keys move LookAt by 5% of the map bounding box width on either axis,
                    // and Up increases Y.
                    RelativeChangeLookAt(-0.05, 0);
                }
                else if (e.Key == Key.Right)
                {
                    RelativeChangeLookAt(0.05, 0);
                }
                else if (e.Key == Key.Up)
                {
                    RelativeChangeLookAt(0, 0.05);
                }
                else if (e.Key == Key.Down)
                {
                    RelativeChangeLookAt(0, -0.05);
                }
                else
                {
                    handled = false;
                }
            }

            e.Handled = handled;

            base.OnKeyDown(e);
        }        

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            if (Map != null)
            {
                Map.IsMouseOver = true;
            }

            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            if (Map != null)
            {
                Map.IsMouseOver = false;
            }

            base.OnMouseLeave(e);
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Runs in the tunnelling phase, before bubbling handlers, so the recorded state exists
            // by the time OnMouseLeftButtonDown or OnMouseMove reads it.
            if (!e.Handled && (Map != null))
            {
                _leftMouseDownViewPosition = e.GetPosition(this);
                _leftMouseDownMapPosition = MapHelper.GetMapPosition(_leftMouseDownViewPosition, Map.ViewSize, Map.ViewState, Map.Yaw);
                // Kept as the reference view for the whole drag; OnMouseMove converts positions
                // and derives the new LookAt from it rather than from the live Map.ViewState.
                _leftMouseDownViewState = Map.ViewState.Clone() as ViewState;
                _leftMouseDownSrs = Map.Srs;
                _draged = false;
            }

            base.OnPreviewMouseLeftButtonDown(e);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                // A second click recenters the view on the clicked map point, keeping the current
                // height and SRS. The event is marked handled even when there is no Map.
                if (e.ClickCount > 1)
                {
                    if (Map != null)
                    {
                        var position = Map.GetMapPosition(e.GetPosition(this));
                        Map.SetViewState(position, Map.ViewState.HeightAboveGround, Map.Srs);
                    }

                    e.Handled = true;
                }
            }

            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                // Capture is taken only once the pointer moves with the button held, so a plain
                // click releases nothing and stays unhandled here.
                if (IsMouseCaptured)
                {
                    ReleaseMouseCapture();
                    e.Handled = true;
                }

                Mouse.SetCursor(Cursors.Arrow);
                // Clearing the recorded view ends the drag; moving with the button still held does
                // not pan until the next press.
                _leftMouseDownViewState = null;
            }

            base.OnMouseLeftButtonUp(e);
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            if (Map != null)
            {
                // Set in the preview phase on every move, pressed or not, so Map.MousePosition
                // follows the cursor even when a later handler marks the move handled.
                Map.MousePosition = e.GetPosition(this);
            }

            base.OnPreviewMouseMove(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!e.Handled)
            {
                if ((e.LeftButton == MouseButtonState.Pressed) && (_leftMouseDownViewState != null))
                {
                    Mouse.SetCursor(Cursors.Hand);

                    if (Map != null)
                    {
                        // The cursor is converted through the press-time view, the same view used
                        // for the press point, so the difference is the map distance dragged and
                        // does not drift as LookAt changes.
                        var mapPos = MapHelper.GetMapPosition(e.GetPosition(this), Map.ViewSize, _leftMouseDownViewState, Map.Yaw) - _leftMouseDownMapPosition;
                        if (mapPos.LengthSquared > 0)
                        {
                            _draged = true; // real drag
                            // Example: the press maps to (500, 200) and the cursor now maps to
                            // (510, 195), giving (10, -5). LookAt becomes the starting LookAt
                            // minus (10, -5), so the map content follows the cursor.
                            Map.ViewState.LookAt = _leftMouseDownViewState.LookAt - mapPos;
                        }
                    }

                    if (!IsMouseCaptured)
                    {
                        // Capture keeps move and button-up events arriving when the cursor leaves
                        // the control mid-drag.
                        CaptureMouse();
                    }

                    e.Handled = true;
                }
            }

            base.OnMouseMove(e);
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            if (!e.Handled)
            {
                if (Map != null)
                {
                    // A standard wheel notch (Delta 120) gives -0.12 when scrolling forward and
                    // +0.12 when scrolling backward.
                    float delta = -e.Delta / 1000.0f;
                    double heightAboveGround;
                    // Positive values multiply the height and negative values divide it, so
                    // opposite notches cancel: 1000 -> 1120 -> 1000. One forward notch from 1000
                    // gives 1000 / 1.12 ≈ 892.9. The height never drops below 1.0.
                    if (delta > 0)
                    {
                        heightAboveGround = Math.Max(1.0, Map.ViewState.HeightAboveGround * (1.0 + delta));
                    }
                    else
                    {
                        heightAboveGround = Math.Max(1.0, Map.ViewState.HeightAboveGround / (1.0 - delta));
                    }

                    Map.ViewState.HeightAboveGround = heightAboveGround;
                }

                // Wheel events are consumed even when no Map is set.
                e.Handled = true;
            }

            base.OnMouseWheel(e);
        }

        protected override void OnManipulationStarted(ManipulationStartedEventArgs e)
        {
            if (Map != null)
            {
                _manipulationStartedViewState = Map.ViewState.Clone() as ViewState;
                _manipulationStartedOrigin = e.ManipulationOrigin;
                _manipulationStartedGroundResolution = Map.GetGroundResolution();
            }

            base.OnManipulationStarted(e);
        }

        protected override void OnManipulationDelta(ManipulationDeltaEventArgs e)
        {
            if (Map != null)
            {
                // Uses the larger axis scale, so an uneven pinch still zooms. Height is divided by
                // it: spreading the fingers to twice their distance halves the height.
                var scale = Math.Max(e.CumulativeManipulation.Scale.X, e.CumulativeManipulation.Scale.Y);

                var heightAboveGround = _manipulationStartedViewState.HeightAboveGround / scale;

                // Current pinch point (start origin plus translation) in pixels, measured from the
                // control's center.
                var originX = _manipulationStartedOrigin.X + e.CumulativeManipulation.Translation.X - (ActualWidth / 2);
                var originY = _manipulationStartedOrigin.Y + e.CumulativeManipulation.Translation.Y - (ActualHeight / 2);

                // Pans by the translation converted to ground units, then shifts the view toward
                // the pinch point as the zoom changes. Screen Y grows downward, hence the opposite
                // signs for Y. Example: resolution 1, no translation, scale 2 and originX 100 give
                // 1/scale - 1 = -0.5, so lookAtX = start + 50.
                var lookAtX = _manipulationStartedViewState.LookAt.X - e.CumulativeManipulation.Translation.X * _manipulationStartedGroundResolution - originX * (1 / scale - 1) * _manipulationStartedGroundResolution;
                var lookAtY = _manipulationStartedViewState.LookAt.Y + e.CumulativeManipulation.Translation.Y * _manipulationStartedGroundResolution + originY * (1 / scale - 1) * _manipulationStartedGroundResolution;

                Map.ViewState.Set(heightAboveGround, new Point(lookAtX, lookAtY));
            }

            // Marked handled even without a Map.
            e.Handled = true;

            base.OnManipulationDelta(e);
        }

        /// <summary>
        /// Fits HomeBoundingBox on screen with zero relative margins at the control's actual size,
        /// keeps the height at 1.0 or more, and centers the view on the box in HomeBoundingBoxSrs.
        /// Returns without change when either property is null or the box is not initialized.
        /// </summary>
        private void Home()
        {
            if ((HomeBoundingBox == null) ||
                (HomeBoundingBoxSrs == null) ||
                !HomeBoundingBox.IsInitialized) return;

            var heightAboveGround = ViewHelper.CalculateHeightWhereBoundingBoxWillFitOnScreen
            (
                HomeBoundingBox,
                BoundingBoxMarginType.Relative,
                0, 0,
                ActualWidth, ActualHeight,
                ViewState.AngleOfView
            );

            heightAboveGround = Math.Max(heightAboveGround, 1.0);

            Map.SetViewState(HomeBoundingBox.Center, heightAboveGround, HomeBoundingBoxSrs);
        }

        /// <summary>
        /// Clamped to ±0.5, so one step multiplies or divides the height by at most 1.5. Growth
        /// multiplies by (1 + change) and shrinking divides by (1 - change), so equal and opposite
        /// steps return to the start. Map must be non-null; only OnKeyDown calls this, after its
        /// check.
        /// </summary>
        private void RelativeChangeHeightAboveGround(double relativeChange)
        {
            if (relativeChange > 0.5)
                relativeChange = 0.5;
            else if (relativeChange < -0.5)
                relativeChange = -0.5;

            double heightAboveGround;
            if (relativeChange > 0)
            {
                heightAboveGround = Map.ViewState.HeightAboveGround * (1.0 + relativeChange);
            }
            else
            {
                heightAboveGround = Map.ViewState.HeightAboveGround / (1.0 - relativeChange);
            }

            // Same 1.0 floor as the wheel handler.
            var minHeight = 1.0;
            if (heightAboveGround < minHeight)
                heightAboveGround = minHeight;

            Map.ViewState.HeightAboveGround = heightAboveGround;
        }

        private void RelativeChangeLookAt(double dx, double dy)
        {
            // this is a bit of a hack, because we don't know the proper aspect ratio at which to evaluate a relative width of 1. Also, the relative change is relative to the entire map, should be relative to what's on screen
            var bb = Map.GetBoundingBox();
            // Both offsets are scaled by bb.Width, including dy, so a vertical step covers the
            // same map distance as a horizontal one.
            Map.ViewState.LookAt = new Point(Map.ViewState.LookAt.X + bb.Width * dx, Map.ViewState.LookAt.Y + bb.Width * dy);
        }

    }
}
