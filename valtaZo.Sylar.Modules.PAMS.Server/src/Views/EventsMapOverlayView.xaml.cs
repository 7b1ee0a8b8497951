/*
 * Draws each server event as its own visual on a map overlay. The constructor loads the marker
 * geometries and HUD brushes from resources and builds and freezes one edge pen per event
 * category. Loading attaches the replay-time and unit-visibility handlers and then notifies the
 * presenter and the units view model; unloading reverses these steps. DrawEntity skips hidden
 * events. Otherwise it draws a start marker coloured by severity. For the highlighted event it
 * also draws the end marker, a connecting line and, for one event code, the breached geofence
 * widened by the angle of repose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Media;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Geometry = System.Windows.Media.Geometry;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal partial class EventsMapOverlayView : VisualMapOverlayBase<Event>, IEventsMapOverlayView
    {
        #region Constants
        const uint VALTAZO_EVENT_PROXIMITI_GPS_INCIDENT = 10501;
        const uint VALTAZO_EVENT_KEEPOUT_ZONE_BREACHED = 805306370;
        /// <summary>
        /// When the map view's HeightAboveGround is greater than this value, DrawEntity draws no
        /// events.
        /// </summary>
        const double draw_below = 50000;
        #endregion

        #region Instance Fields
        private readonly ThresholdDoubleToObjectConverter _eventSeverityToBrushConverter;
        #endregion

        #region Instance Fields
        private readonly EventCodeToEventCategoryConverter _eventCategoryConverter = new EventCodeToEventCategoryConverter();
        private readonly Geometry _proximitiStartGeometry;
        private readonly Geometry _roadConditionStartGeometry;
        private readonly Geometry _defaultStartGeometry;
        private readonly Geometry _endGeometry;
        private readonly Pen _proximitiEdgePen;
        private readonly Pen _roadConditionEdgePen;
        private readonly Pen _defaultEdgePen;
        private readonly Pen _selectedPen;
        private readonly Pen _highlightPen;
        private readonly Pen _fatHighlightPen;
        private readonly Brush _hudBrush;
        private readonly Brush _hudTextBrush;
        private UnitsViewModel _unitsViewModel;
        #endregion

        #region Constructors
        public EventsMapOverlayView()
        {
            InitializeComponent();

            // The converter maps an event's severity byte to the fill brush returned by GetBrush.
            _eventSeverityToBrushConverter = FindResource(Sylar.Common.ResourceKeys.EventSeverityToBrushConverterKey) as ThresholdDoubleToObjectConverter;

            _proximitiStartGeometry = FindResource(ResourceKeys.ProximitiEventStartGeometryKey) as Geometry;
            _roadConditionStartGeometry = FindResource(ResourceKeys.RoadConditionEventStartGeometryKey) as Geometry;
            _defaultStartGeometry = FindResource(ResourceKeys.EventStartGeometryKey) as Geometry;
            _endGeometry = FindResource(ResourceKeys.EventEndGeometryKey) as Geometry;

            // The category pens are frozen because they are shared by every visual and never
            // change.
            _proximitiEdgePen = new Pen(new SolidColorBrush(Colors.Yellow), 1);
            _proximitiEdgePen.Freeze();

            _roadConditionEdgePen = new Pen(new SolidColorBrush(Colors.Red), 1);
            _roadConditionEdgePen.Freeze();

            _defaultEdgePen = new Pen(new SolidColorBrush(Colors.White), 1);
            _defaultEdgePen.Freeze();

            _hudBrush = FindResource(Sylar.Infrastructure.ResourceKeys.HudBrushKey) as Brush;
            _hudTextBrush = FindResource(Sylar.Infrastructure.ResourceKeys.HudTextBrushKey) as Brush;

            // The selected pen uses the HUD text brush. The highlight pens share one highlight
            // brush, with widths of 1 and 5.
            _selectedPen = new Pen(FindResource(Sylar.Infrastructure.ResourceKeys.HudTextBrushKey) as Brush, 1);
            _highlightPen = new Pen(FindResource(Sylar.Infrastructure.ResourceKeys.HudHighlightBrushKey) as Brush, 1);
            _fatHighlightPen = new Pen(FindResource(Sylar.Infrastructure.ResourceKeys.HudHighlightBrushKey) as Brush, 5);
        }
        #endregion

        #region Overrides
        protected override void OnViewLoaded(object sender, RoutedEventArgs e)
        {
            base.OnViewLoaded(sender, e);

            RegisterEventHandlers();

            // Handlers are attached before the presenter is told the map, so updates that arrive
            // during presenter setup are already handled.
            Presenter.ViewLoaded(Map);
            UnitsViewModel.ViewLoaded();
        }

        protected override void OnViewUnloaded(object sender, RoutedEventArgs e)
        {
            UnregisterEventHandlers();

            Presenter.ViewUnloaded();
            UnitsViewModel.ViewUnloaded();

            // The base unload runs last, after this class and the presenter have detached their
            // handlers.
            base.OnViewUnloaded(sender, e);
        }

        void RegisterEventHandlers()
        {
            Root.Instance.ReplayTimeChanged += Root_Instance_DisplayTimeChanged;
            UnitsViewModel.UnitShowRelatedDataChanged += UnitsViewModel_UnitShowRelatedDataChanged;
        }

        void UnregisterEventHandlers()
        {
            Root.Instance.ReplayTimeChanged -= Root_Instance_DisplayTimeChanged;
            UnitsViewModel.UnitShowRelatedDataChanged -= UnitsViewModel_UnitShowRelatedDataChanged;
        }

        protected override bool DrawEntity(DrawingVisual visual, Event ent)
        {
            // Early exits: the event code is hidden, the unit hides related data, the camera is
            // above draw_below, or the event starts after the maximum display time. An event with
            // no code or no unit passes the first two checks.
            if (ent.EventCodeInfo != null && !ent.EventCodeInfo.ShowEvents)
            {
                return false;
            }
            if (ent.Device.Unit != null && (!ent.Device.Unit.ShowRelatedData))
            {
                return false;
            }
            if(Map.ViewState.HeightAboveGround > draw_below)
            {
                return false;
            }
            if (ent.UtcStart > Root.Instance.MaximumUtcDisplayTime)
            {
                return false;
            }
            
            var drawn = false;
            using (var dc = visual.RenderOpen())
            {
                var highlighted = ent == Root.Instance.HighlightedObject;
                var start = ent.StartPosition != null && ent.StartPosition.HasLocation(Map.Srs);
                var startInMapBoundingBox = start && MapBoundingBox.Contains(ent.StartPosition.GetLocation(Map.Srs));
                // Render position of the start, or null when the start has no location in the
                // map's spatial reference. It is needed for the connecting line even when the
                // start lies outside the bounding box.
                var startPosition = default(Point?);
                if (start)
                {
                    startPosition = GetRenderPosition(ent.StartPosition.GetLocation(Map.Srs));
                }

                var category = EventCategory.Other;
                if (ent.EventCodeInfo != null)
                {
                    // Events without an event code keep the Other category and therefore use the
                    // default geometry and pen.
                    category = (EventCategory)_eventCategoryConverter.Convert(
                        ent.EventCodeInfo,
                        typeof(EventCategory),
                        null,
                        null);
                }
                
                var endsInMapBoundingBox = false;

                // The geofence is drawn only for the highlighted event with that code, a known
                // start position, a geofence and a start altitude. It is drawn before the markers,
                // so the markers appear on top of it.
                if(highlighted && startPosition.HasValue && ent.EventCodeInfo != null && ent.EventCodeInfo.EventCode == VALTAZO_EVENT_KEEPOUT_ZONE_BREACHED && ent.StartPosition != null && ent.StartPosition.Geofence != null)
                {
                    if (ent.StartPosition.Altitude.HasValue)
                    {
                        DrawGeofence(ent.StartPosition.Altitude.Value, ent.StartPosition.Geofence, dc);
                    }
                }

                var startGeometry = GetStartGeometry(category);

                var eventBrush = GetBrush(ent.Severity);
                var edgePen = GetPen(category);

                // Pen priority is highlight first, then selected, then the category pen.
                if(highlighted)
                {
                    edgePen = _highlightPen;
                }
                else if(ent.IsSelected)
                {
                    edgePen = _selectedPen;
                }

                if (startInMapBoundingBox && startPosition.HasValue)
                {
                    // The marker geometry is defined around the origin, so it is translated to the
                    // start point. Each PushTransform is matched by a Pop in reverse order.
                    dc.PushTransform(new TranslateTransform(startPosition.Value.X, startPosition.Value.Y));

                    if(highlighted)
                    {
                        // The highlighted visual is moved in front of the others and its marker is
                        // scaled by 1.5.
                        MoveToFront(visual);

                        dc.PushTransform(new ScaleTransform(1.5, 1.5));
                    }

                    dc.DrawGeometry(eventBrush, edgePen, startGeometry);

                    drawn = true;

                    if(highlighted)
                    {
                        dc.Pop();
                    }

                    dc.Pop();
                }

                if (highlighted)
                {
                    var end = ent.EndPosition != null && ent.EndPosition.HasLocation(Map.Srs);
                    var endInMapBoundingBox = end && MapBoundingBox.Contains(ent.EndPosition.GetLocation(Map.Srs));
                    var endPosition = default(Point?);
                    if (end)
                    {
                        endPosition = GetRenderPosition(ent.EndPosition.GetLocation(Map.Srs));
                    }

                    if (endInMapBoundingBox && endPosition.HasValue)
                    {
                        // The end marker is drawn only when it lies more than 8 render units from
                        // the start. For example, a start at (100,100) and an end at (105,104) are
                        // about 6.4 apart, so no end marker is drawn. With no start position, the
                        // distance is measured from (0,0).
                        if ((endPosition.Value - startPosition.GetValueOrDefault()).Length > 8)
                        {
                            dc.PushTransform(new TranslateTransform(endPosition.Value.X, endPosition.Value.Y));

                            if (highlighted)
                            {
                                dc.PushTransform(new ScaleTransform(1.5, 1.5));
                            }

                            dc.DrawGeometry(eventBrush, edgePen, _endGeometry);
                            drawn = true;

                            if(highlighted)
                            {
                                dc.Pop();
                            }

                            dc.Pop();
                        }
                    }
                    
                    // The line needs both positions but not that either lies inside the bounding
                    // box. It does not set drawn.
                    if (endPosition.HasValue && startPosition.HasValue)
                    {
                        if ((endPosition.Value - startPosition.Value).Length > 8)
                        {
                            dc.DrawLine(edgePen, startPosition.Value, endPosition.Value);
                        }
                    }
                }
            }

            // True only when a start or end marker was drawn. A geofence or a line on its own
            // leaves it false.
            return drawn;
        }

        private Geometry GetStartGeometry(EventCategory category)
        {
            switch (category)
            {
                case EventCategory.ProximityGpsIncident:
                    return _proximitiStartGeometry;
                case EventCategory.RoadCondition:
                    return _roadConditionStartGeometry;
                default:
                    return _defaultStartGeometry;
            }
        }

        private Brush GetBrush(byte severity)
        {
            return _eventSeverityToBrushConverter.Convert(severity, typeof(Brush), null, null) as Brush;
        }

        private Pen GetPen(EventCategory category)
        {
            switch (category)
            {
                case EventCategory.ProximityGpsIncident:
                    return _proximitiEdgePen;
                case EventCategory.RoadCondition:
                    return _roadConditionEdgePen;
                default:
                    return _defaultEdgePen;
            }
        }

        /// <summary>
        /// Draws the geofence outline, widened by the slope that material at its smallest angle of
        /// repose would form falling from the event's altitude down to the fence's lower height.
        /// </summary>
        private void DrawGeofence(double altitude, Geofence geofence, DrawingContext dc)
        {
            #region Draw Angle Of Repose
            // Picks the smallest angle of repose that is above 0 and below 90. If no material
            // qualifies, the value stays at 90 and the plain polygon is drawn.
            var minAngleOfRepose = 90.0;
            foreach (var material in geofence.Materials)
            {
                if (!material.AngleOfRepose.HasValue) continue;
                if (!(material.AngleOfRepose.Value < minAngleOfRepose)) continue;
                if (!(material.AngleOfRepose.Value > 0)) continue;
                minAngleOfRepose = material.AngleOfRepose.Value;
            }
            if(minAngleOfRepose < 90)
            {
                // If LowerHeight is null, this lifted comparison is false and the plain polygon is
                // drawn.
                if(altitude > geofence.LowerHeight)
                {
                    // The horizontal spread is the height difference divided by the tangent of the
                    // angle. For example, an altitude of 110, a lower height of 100 and an angle
                    // of 45° give 10 / tan(45°) = 10 map units outward.
                    var distance = (altitude - geofence.LowerHeight.GetValueOrDefault()) / Math.Tan(minAngleOfRepose / 180 * Math.PI);
                    var vertices = new List<ClipperLib.IntPoint>();
                    foreach (var v in geofence.Vertices)
                    {
                        var l = v.GetLocation(Map.Srs);
                        // Clipper works on integer coordinates, so the map coordinates are scaled
                        // by 100, which keeps two decimal places. The offset distance is scaled
                        // the same way below, and the results are divided back by 100.
                        vertices.Add(new ClipperLib.IntPoint(l.X * 100, l.Y * 100));
                    }
                    // The Clipper offset uses a miter limit of 2 and an arc tolerance of 0.25,
                    // with mitred joins on a closed polygon.
                    var co = new ClipperLib.ClipperOffset(2, 0.25);
                    co.AddPath(vertices, ClipperLib.JoinType.jtMiter, ClipperLib.EndType.etClosedPolygon);
                    var collection = new List<List<ClipperLib.IntPoint>>();
                    co.Execute(ref collection, distance * 100);
                    // Offsetting can yield more than one polygon, and each one is drawn
                    // separately.
                    foreach (var c in collection)
                    {
                        var points = new List<Point>();
                        foreach (var p in c)
                        {
                            points.Add(new Point(p.X / 100.0, p.Y / 100.0));
                        }
                        EntityDrawer.DrawPolygon(points, _hudBrush, _highlightPen, Map, ActualWidth, ActualHeight, dc);
                    }
                }
                else
                {
                    EntityDrawer.DrawPolygon(geofence.Vertices, _hudBrush, _highlightPen, Map, ActualWidth, ActualHeight, dc);
                }
            }
            else
            {
                EntityDrawer.DrawPolygon(geofence.Vertices, _hudBrush, _highlightPen, Map, ActualWidth, ActualHeight, dc);
            }
            #endregion
        }
        #endregion

        #region Implementation of IEventsMapOverlayView
        public void RedrawEvent(Event ev)
        {
            DrawVisual(ev);
        }

        public void DispatchRedrawEvents()
        {
            // A zero delay is passed, so the full redraw is queued without extra wait.
            DispatchDrawAllVisuals(TimeSpan.Zero);
        }
        #endregion

        void Root_Instance_DisplayTimeChanged(object sender, EventArgs e)
        {
            // Replay-time changes redraw everything only in Present mode. In other modes these
            // changes are ignored here.
            if (Root.Instance.TimeMode == TimeMode.Present)
            {
                DrawAllVisuals();
            }
        }
        
        void UnitsViewModel_UnitShowRelatedDataChanged(object sender, UnitChangedEventArgs e)
        {
            // Only the events whose device belongs to the changed unit are redrawn.
            var evs = ServerRoot.Instance.Events.Where(ev => ev.Device.Unit == e.Unit);
            DrawEntities(evs);
        }

        void _settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DrawAllVisuals();
        }

        #region Instance Members

        #region IEventsMapOverlayView Members

        public EventsMapOverlayPresenter Presenter { get; set; }

        [Microsoft.Practices.Unity.Dependency]
        public UnitsViewModel UnitsViewModel
        {
            get { return _unitsViewModel; }
            set { _unitsViewModel = value; }
        }

        /// <summary>
        /// These explicit interface members forward to the base overlay's entity set.
        /// </summary>
        void IEventsMapOverlayView.SetEntities(ObservableCollection<Event> events)
        {
            SetEntities(events);
        }

        bool IEventsMapOverlayView.HasEntity(Event ev)
        {
            return HasEntity(ev);
        }
        #endregion

        #endregion
    }
}
