/*
 * With Shift held, a left press starts a measurement: it records the pressed point in screen and
 * map coordinates, places a MapRulerAdorner on the adorner layer and captures the mouse. Each move
 * updates the adorner and replaces MeasureBox, the map-space box built from the press point and
 * the cursor. Button-up or loss of capture removes the adorner and resets IsMeasuring. Both
 * read-only properties pass their changes on to CLR events through static callbacks.
 */
using valtaZo.Sylar.Infrastructure;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Documents;

namespace valtaZo.Sylar.Common
{
    [ContentProperty("Children")]
    public class MapMeasureTool : Grid
    {
        #region Dependency Properties
       
        public static readonly DependencyProperty MapProperty = DependencyProperty.Register
        (
            nameof(Map),
            typeof(Map),
            typeof(MapMeasureTool)
        );

        /// <summary>
        /// Read-only outside this class, which sets it through the key. Its change callback passes
        /// each change on to IsMeasuringChanged.
        /// </summary>
        public static readonly DependencyPropertyKey IsMeasuringPropertyKey = DependencyProperty.RegisterReadOnly
        (
            nameof(IsMeasuring),
            typeof(bool),
            typeof(MapMeasureTool),
            new PropertyMetadata(OnIsMeasuringChanged)
        );

        public bool IsMeasuring
        {
            get => (bool)GetValue(IsMeasuringPropertyKey.DependencyProperty);
            private set => SetValue(IsMeasuringPropertyKey, value);
        }

        public static readonly DependencyPropertyKey MeasureBoxPropertyKey = DependencyProperty.RegisterReadOnly(
            nameof(MeasureBox),
            typeof(BoundingBox),
            typeof(MapMeasureTool),
            new PropertyMetadata(OnMeasureChanged));

        public event DependencyPropertyChangedEventHandler IsMeasuringChanged;

        public event DependencyPropertyChangedEventHandler MeasureBoxChanged;

        public Map Map
        {
            get => (Map)GetValue(MapProperty);
            set => SetValue(MapProperty, value);
        }

        public BoundingBox MeasureBox
        {
            get => (BoundingBox)GetValue(MeasureBoxPropertyKey.DependencyProperty);
            private set => SetValue(MeasureBoxPropertyKey, value);
        }

        #endregion Dependency Properties

        private Point _leftMouseDownPosition;
        private Point _leftMouseDownMapPosition;
        private ViewState _leftMouseDownViewState;
        private SpatialReferenceSystemInfo _leftMouseDownSrs;

        private MapRulerAdorner _mapRulerAdorner;

        public MapMeasureTool()
        {
            // Starts with an empty BoundingBox, so MeasureBox is not null before the first
            // measurement.
            MeasureBox = new BoundingBox();
            IsManipulationEnabled = true;

            Background = Brushes.Transparent;
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Runs in the tunnelling phase, so the measurement is set up before bubbling handlers
            // run. The press is not marked handled, and without Shift nothing is recorded.
            if (!e.Handled && (Map != null) && ((Keyboard.Modifiers & ModifierKeys.Shift) != 0))
            {
                _leftMouseDownPosition = e.GetPosition(this);
                _leftMouseDownMapPosition = Map.GetMapPosition(_leftMouseDownPosition);
                _leftMouseDownViewState = Map.ViewState.Clone() as ViewState;
                _leftMouseDownSrs = Map.Srs;

                _mapRulerAdorner = new MapRulerAdorner(this, Map, _leftMouseDownPosition, _leftMouseDownMapPosition);
                // The adorner is drawn on the nearest adorner layer above this element, on top of
                // the map.
                AdornerLayer.GetAdornerLayer(this).Add(_mapRulerAdorner);

                IsMeasuring = true;
                // Capture keeps move and button-up events arriving while the cursor is outside the
                // control.
                CaptureMouse();
            }

            base.OnPreviewMouseLeftButtonDown(e);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // The adorner also acts as the measuring flag: only a release during a measurement
            // gets here.
            if (_mapRulerAdorner != null)
            {
                AdornerLayer.GetAdornerLayer(this).Remove(_mapRulerAdorner);
                _mapRulerAdorner = null;

                _leftMouseDownViewState = null;

                Mouse.SetCursor(Cursors.Arrow);
                // Releasing capture raises OnLostMouseCapture, which finds the adorner already
                // null and only repeats the resets.
                ReleaseMouseCapture();
                IsMeasuring = false;
                e.Handled = true;
            }

            base.OnMouseLeftButtonUp(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!e.Handled && (Map != null) && (_mapRulerAdorner != null))
            {
                _mapRulerAdorner.MouseMove(e);

                // Each move assigns a newly built box rather than editing the current one.
                MeasureBox = AreaFromCurrentMousePosition(e.GetPosition(this));

                e.Handled = true;
            }

            base.OnMouseMove(e);
        }

        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            // Also covers capture lost without a button-up, such as another element taking it, so
            // the adorner is removed then too.
            if (_mapRulerAdorner != null)
            {
                AdornerLayer.GetAdornerLayer(this).Remove(_mapRulerAdorner);
                _mapRulerAdorner = null;
            }
            _leftMouseDownViewState = null;
            IsMeasuring = false;
            base.OnLostMouseCapture(e);
        }

        private BoundingBox AreaFromCurrentMousePosition(Point mousePosition)
        {
            // The cursor is converted with the live map view, whereas the press point keeps its
            // press-time conversion.
            Point utmPoint = Map.GetMapPosition(mousePosition);
            var mouseBounds = new BoundingBox();

            mouseBounds.Union(_leftMouseDownMapPosition);
            mouseBounds.Union(utmPoint);

            return mouseBounds;
        }

        /// <summary>
        /// Static callbacks required by PropertyMetadata; they pass the change arguments unchanged
        /// to the instance events.
        /// </summary>
        private static void OnIsMeasuringChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MapMeasureTool).IsMeasuringChanged?.Invoke(d, e);
        }

        private static void OnMeasureChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MapMeasureTool).MeasureBoxChanged?.Invoke(d, e);
        }
    }
}
