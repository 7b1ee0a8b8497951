/*
 * Draws each truck load cycle on the map as a load marker and a dump marker, and, for the
 * highlighted or selected cycle, a line between them. The Unity-injected Model supplies the shared
 * cycle collection, which its setter hands to the base overlay through SetEntities, and the base
 * calls DrawEntity per cycle. OnViewLoaded subscribes to highlight, replay-time and
 * unit-visibility changes and starts both view models, and OnViewUnloaded undoes both. Each change
 * then redraws only the affected cycles, or all of them in past time mode.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Markup;
using System.Threading;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager.Views
{
    internal partial class LoadCycleHistoryMapOverlayView : VisualMapOverlayBase<TruckLoadCycle>
    {
        /// <summary>
        /// Height above ground beyond which DrawEntity draws nothing for any cycle; it is compared
        /// against Map.ViewState.HeightAboveGround in whatever units that uses.
        /// </summary>
        private static double draw_below = 50000;
        private readonly Geometry _loadGeometry;
        private readonly Geometry _dumpGeometry;
        private readonly Brush _defaultBrush;
        private readonly Pen _edgePen;
        /// <summary>
        /// The pens and brush built from FindResource are deferred until the first draw.
        /// FindResource throws when a key cannot be resolved, unlike the TryFindResource calls for
        /// the geometries, which yield null instead.
        /// </summary>
        private readonly Lazy<Pen> _connectionPen;
        private readonly Lazy<Pen> _highlightPen;
        private readonly Typeface _errorMarkerTypeface;
        private readonly Lazy<Brush> _errorMarkerBrush;
        private Lazy<LoaderIdAndWasteToBrushConverter> _loaderIdAndWasteToBrushConverter;
        private UnitsViewModel _unitsViewModel;

        public LoadCycleHistoryMapOverlayView()
        {
            InitializeComponent();
            _loadGeometry = TryFindResource(ResourceKeys.LoadGeometryKey) as Geometry;
            _dumpGeometry = TryFindResource(ResourceKeys.DumpGeometryKey) as Geometry;
            // Freezing makes this pen immutable, so the one instance can be shared by every cycle
            // that is neither highlighted nor selected.
            _edgePen = new Pen(new SolidColorBrush(Colors.Black), 1);
            _edgePen.Freeze();
            _defaultBrush = new SolidColorBrush(Colors.Brown);
            _connectionPen = new Lazy<Pen>(() => new Pen(FindResource(valtaZo.Sylar.Infrastructure.ResourceKeys.HudTextBrushKey) as Brush, 1));
            _highlightPen = new Lazy<Pen>(() => new Pen(FindResource(valtaZo.Sylar.Infrastructure.ResourceKeys.HudHighlightBrushKey) as Brush, 1));
            _errorMarkerTypeface = new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            _errorMarkerBrush = new Lazy<Brush>(() => FindResource(ResourceKeys.ErrorMarkerBrushKey) as Brush);
            _loaderIdAndWasteToBrushConverter = new Lazy<LoaderIdAndWasteToBrushConverter>(() => new LoaderIdAndWasteToBrushConverter());
        }

        /// <summary>
        /// Must be paired with UnregisterEventHandlers on unload, because handlers attached to the
        /// long-lived Root.Instance events would otherwise keep referencing this view.
        /// </summary>
        private void RegisterEventHandlers()
        {
            Root.Instance.HighlightedObjectChanged += Instance_HighlightedObjectChanged;
            Root.Instance.ReplayTimeChanged += Root_Instance_DisplayTimeChanged;
            UnitsViewModel.UnitShowRelatedDataChanged += UnitsViewModel_UnitShowRelatedDataChanged;
        }

        private void UnregisterEventHandlers()
        {
            Root.Instance.HighlightedObjectChanged -= Instance_HighlightedObjectChanged;
            Root.Instance.ReplayTimeChanged -= Root_Instance_DisplayTimeChanged;
            UnitsViewModel.UnitShowRelatedDataChanged -= UnitsViewModel_UnitShowRelatedDataChanged;
        }

        private void UpdateEntities()
        {
            // Called from the Model setter, so the entities are set as soon as Unity injects the
            // view model.
            SetEntities(Model.LoadCycles);
        }

        private void DrawErrorMarker(DrawingContext dc)
        {
            // The "!" is drawn at (0, -height), so its bottom edge sits on the current origin and
            // it appears just above the marker point after the caller's transforms.
            var text = new FormattedText("!", Thread.CurrentThread.CurrentCulture, FlowDirection.LeftToRight, _errorMarkerTypeface, 10, _errorMarkerBrush.Value);
            dc.DrawText(text, new Point(0, -text.Height));
        }

        protected override bool DrawEntity(DrawingVisual visual, TruckLoadCycle ent)
        {
            // RenderOpen replaces whatever the visual showed before. Each early return below
            // therefore leaves the visual empty, which is how a hidden cycle is cleared.
            using (var dc = visual.RenderOpen())
            {
                // The cycle is hidden when it is disabled, when its device's unit hides related
                // data, or when the map is zoomed out past draw_below. A device with no unit does
                // not hide it.
                if (!ent.IsEnabled || (ent.Device.Unit != null && !ent.Device.Unit.ShowRelatedData) || Map.ViewState.HeightAboveGround > draw_below)
                {
                    return false;
                }

                var drawn = false;

                // A position counts only when it resolves in the map's spatial reference. A point
                // outside MapBoundingBox still gets a render position so it can end the connection
                // line.
                var loadWasDrawn = ent.LoadPosition != null && ent.LoadPosition.HasLocation(Map.Srs);
                var loadIsInMapBoundingBox = loadWasDrawn && MapBoundingBox.Contains(ent.LoadPosition.GetLocation(Map.Srs));
                Point? loadPoint = null;
                if (loadWasDrawn)
                {
                    loadPoint = GetRenderPosition((Point)ent.LoadPosition.GetLocation(Map.Srs));
                }

                var dumpWasDrawn = ent.DumpPosition != null && ent.DumpPosition.HasLocation(Map.Srs);
                var dumpIsInMapBoundingBox = dumpWasDrawn && MapBoundingBox.Contains(ent.DumpPosition.GetLocation(Map.Srs));
                Point? dumpPoint = null;
                if (dumpWasDrawn)
                {
                    dumpPoint = GetRenderPosition((Point)ent.DumpPosition.GetLocation(Map.Srs));
                }

                // Highlight wins over selection; the frozen edge pen is used otherwise.
                Pen pen;
                if (ent == Root.Instance.HighlightedObject) pen = _highlightPen.Value;
                else if (ent.IsSelected) pen = _connectionPen.Value;
                else pen = _edgePen;

                var isHighlighted = (ent == Root.Instance.HighlightedObject);
                var isWaste = (ent.Material != null && ent.Material.IsWaste);
                // Cycles with no loader fall back to the brown default; otherwise the converter
                // picks a brush from the loader id and the waste flag.
                var brush = ent.Loader != null ? _loaderIdAndWasteToBrushConverter.Value.GetBrush(ent.Loader.Id, isWaste) : _defaultBrush;

                // A marker appears only once its time has been reached in the replay, unless the
                // cycle is highlighted or selected. With the display time at 10:00, a load at
                // 09:30 and a dump ending at 10:15, only the load marker shows. A null UtcLoad
                // fails the comparison.
                if (loadIsInMapBoundingBox && (ent.UtcLoad <= Root.Instance.MaximumUtcDisplayTime || isHighlighted || ent.IsSelected))
                {
                    // The translate is pushed before the scale, so the 1.5x growth happens around
                    // the marker point: a geometry vertex at (4, 0) lands 6 units right of
                    // loadPoint.
                    dc.PushTransform(new TranslateTransform(loadPoint.Value.X, loadPoint.Value.Y));
                    if (ent == Root.Instance.HighlightedObject)
                    {
                        dc.PushTransform(new ScaleTransform(1.5, 1.5));
                    }
                    dc.DrawGeometry(brush, pen, _loadGeometry);
                    drawn = true;
                    if (!string.IsNullOrEmpty(ent.Error))
                    {
                        DrawErrorMarker(dc);
                    }
                    // Pops must mirror the pushes exactly. The scale was pushed only for the
                    // highlighted cycle, the translate always.
                    if (isHighlighted)
                    {
                        dc.Pop();
                    }
                    dc.Pop();
                }
                // Same rules as the load marker, but timed by UtcEnd.
                if (dumpIsInMapBoundingBox && (ent.UtcEnd <= Root.Instance.MaximumUtcDisplayTime || isHighlighted || ent.IsSelected))
                {
                    dc.PushTransform(new TranslateTransform(dumpPoint.Value.X, dumpPoint.Value.Y));
                    if (ent == Root.Instance.HighlightedObject)
                    {
                        dc.PushTransform(new ScaleTransform(1.5, 1.5));
                    }
                    dc.DrawGeometry(brush, pen, _dumpGeometry);
                    drawn = true;
                    if (!string.IsNullOrEmpty(ent.Error))
                    {
                        DrawErrorMarker(dc);
                    }
                    if (ent == Root.Instance.HighlightedObject)
                    {
                        dc.Pop();
                    }
                    dc.Pop();
                }
                // The line needs both positions, but neither point has to lie in the bounding box
                // or have passed the display time. MoveToFront keeps the emphasised cycle above
                // the others.
                if (isHighlighted || ent.IsSelected)
                {
                    MoveToFront(visual);
                    if (loadPoint.HasValue && dumpPoint.HasValue)
                    {
                        dc.DrawLine(ent.IsSelected ? _highlightPen.Value : _connectionPen.Value, loadPoint.Value, dumpPoint.Value);
                        drawn = true;
                    }
                }

                // False when nothing was drawn, for example an unselected cycle with both points
                // off the visible map.
                return drawn;
            }
        }

        protected override void OnViewLoaded(object sender, RoutedEventArgs e)
        {
            // The region context gives the map hosting this overlay; a null here is passed on to
            // the view model unchanged.
            var mapOfObjects = RegionContext.GetObservableContext(this).Value as Map;

            RegisterEventHandlers();
            Model.ViewLoaded(mapOfObjects);
            UnitsViewModel.ViewLoaded();

            base.OnViewLoaded(sender, e);
        }

        protected override void OnViewUnloaded(object sender, RoutedEventArgs e)
        {
            UnregisterEventHandlers();
            Model.ViewUnloaded();
            UnitsViewModel.ViewUnloaded();

            base.OnViewUnloaded(sender, e);
        }

        private void Instance_HighlightedObjectChanged(object sender, HighlightedObjectChangedEventArgs e)
        {
            // The old and new objects are both redrawn, so the previous cycle loses its highlight
            // pen and scale and the new one gains them.
            DrawLoadCycleIfInView(e.OldObject as TruckLoadCycle);
            DrawLoadCycleIfInView(e.NewObject as TruckLoadCycle);
        }

        private void DrawLoadCycleIfInView(TruckLoadCycle loadCycle)
        {
            // Ignores null and any cycle this overlay does not hold, such as a highlighted object
            // from another overlay.
            if (loadCycle != null && HasEntity(loadCycle))
            {
                DrawVisual(loadCycle);
            }
        }

        private void Root_Instance_DisplayTimeChanged(object sender, EventArgs e)
        {
            // Time changes outside past mode are ignored. In past mode every visual is redrawn,
            // because each marker's visibility depends on MaximumUtcDisplayTime.
            if (Root.Instance.TimeMode == TimeMode.Past)
            {
                DrawAllVisuals();
            }
        }

        private void UnitsViewModel_UnitShowRelatedDataChanged(object sender, UnitChangedEventArgs e)
        {
            // Only cycles whose device unit is the changed unit are redrawn; the query runs lazily
            // when DrawEntities enumerates it.
            var loadCyclesForUnit = Model.LoadCycles.Where(ent => ent.Device.Unit == e.Unit);
            DrawEntities(loadCyclesForUnit);
        }

        /// <summary>
        /// Unity sets this after construction. The setter also pushes the cycle collection to the
        /// base overlay, so replacing the model replaces the drawn entities.
        /// </summary>
        [Dependency]
        public LoadCycleHistoryMapOverlayViewModel Model
        {
            get { return DataContext as LoadCycleHistoryMapOverlayViewModel; }
            set
            {
                DataContext = value;
                UpdateEntities();
            }
        }

        /// <summary>
        /// Injected by Unity and used in OnViewLoaded and OnViewUnloaded, so it has to be set
        /// before the view loads.
        /// </summary>
        [Dependency]
        public UnitsViewModel UnitsViewModel
        {
            get { return _unitsViewModel; }
            set { _unitsViewModel = value; }
        }
    }
}
