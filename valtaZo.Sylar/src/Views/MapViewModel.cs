/*
 * Keeps one map view in step with the application's sites and settings. It lets the user move the
 * camera through commands and through published events, and it tracks where the camera looks in
 * three coordinate systems. ViewLoaded binds the view model to a Map and subscribes it to the map,
 * the Root, the settings and the event aggregator; ViewUnloaded removes those handlers again. Each
 * camera move goes through SetLocation, and each view-state change re-runs UpdateMapSrid.
 * UpdateMapSrid switches the map between the global SRS and the active site's SRS, depending on
 * how far the camera is from the site.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Properties;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;

namespace valtaZo.Sylar.Views
{
    public class MapViewModel : NotificationObject
    {
        /// <summary>
        /// Lowest height used by Home, World and FitToSelection, so that a tiny or single-point box
        /// never puts the camera right on the ground.
        /// </summary>
        private static double minimum_height_above_ground = 100;
        private readonly IEventAggregator _eventAggregator;
        private readonly ICoordinateTransformService _coordinateTransformService;
        private readonly Root _root;
        private Map _map;
        private SpatialReferenceSystemInfo _globalSrs;
        private Point? _viewStateLookAtInWgs84;
        private Point? _viewStateLookAtInSiteSrid;
        private Point? _viewStateLookAtInWorldMercator;
        /// <summary>
        /// Created once per instance and only cleared, never replaced, so views bound to
        /// MeasurePath keep the same object.
        /// </summary>
        private MeasurePath _measurePath = new MeasurePath();
        /// <summary>
        /// Set at the end of the first ViewLoaded, so later loads only re-register the handlers and
        /// keep the current camera.
        /// </summary>
        private bool _firstLoaded;
        private bool _isPathMeasureToolEnabled;
        /// <summary>
        /// The remove-vertex command is static and so shared by every instance; its handler works
        /// through the vertex's own MeasurePath and needs no view model.
        /// </summary>
        static MapViewModel()
        {
            RemoveVertexFromMeasurePathCommand = new DelegateCommand<Vertex>(ExecuteRemoveLastVertexFromMeasurePathCommand);
        }
        public MapViewModel(IEventAggregator eventAggregator, IStatusService statusService, ICoordinateTransformService coordinateTransformService, Root root)
        {
            _eventAggregator = eventAggregator;
            _coordinateTransformService = coordinateTransformService;
            _root = root;
            // The global SRS starts as WorldMercator; assigning GlobalSrs later re-evaluates the
            // map SRS.
            _globalSrs = _coordinateTransformService.WorldMercator;

            WorldCommand = new DelegateCommand(ExecuteWorld);
            HomeCommand = new DelegateCommand(ExecuteHome);
            ZoomInCommand = new DelegateCommand(ExecuteZoomIn);
            ZoomOutCommand = new DelegateCommand(ExecuteZoomOut);
            FitToSelectionCommand = new DelegateCommand(ExecuteFitToSelection);
            ClearMeasurePathCommand = new DelegateCommand(ExecuteClearMeasurePathCommand);
        }
        /// <summary>
        /// Must be called before any command runs, because the commands and handlers use _map
        /// without a null check.
        /// </summary>
        public void ViewLoaded(Map context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            Map = context;

            // Handlers are added on every load; ViewUnloaded must remove them before the next
            // load, or each event would be handled twice.
            RegisterEventHandlers();

            // Only the first time: Update the map's SRID based on the current position.
            if (!_firstLoaded)
            {
                UpdateMapSrid();
                UpdateMapYaw();
                UpdateViewStateLookAtInWgs84();
                UpdateViewStateLookAtInSiteSrid();
                UpdateViewStateLookAtInWorldMercator();

                // Navigate to "Home" coordinates.
                if (!_map.ViewState.IsValid || ((_map.ViewState.LookAt.X == 0) && (_map.ViewState.LookAt.Y == 0)))
                {
                    ExecuteHome();
                }
            }
            _firstLoaded = true;
        }
        public void ViewUnloaded()
        {
            UnregisterEventHandlers();
        }
        /// <summary>
        /// Keyboard.Modifiers is read at publish time, so subscribers see the keys held when the
        /// measurement changed.
        /// </summary>
        public void OnMeasuring(BoundingBox area, bool isMeasuring)
        {
            _eventAggregator.GetEvent<AreaEvent>().Publish(new AreaEventArgs()
            {
                Sender = this,
                Map = _map,
                IsOpen = isMeasuring,
                Area = area,
                ModifierKeys = Keyboard.Modifiers
            });
        }
        private void RegisterEventHandlers()
        {
            Settings.Default.PropertyChanged += Default_PropertyChanged;
            _map.ViewSizeChanged += _map_ViewSizeChanged;
            _map.ViewState.PropertyChanged += ViewState_PropertyChanged;
            // Attached to the site that is active now; Instance_ActiveSiteChanging moves this
            // handler whenever the active site changes.
            _root.ActiveSite.PropertyChanged += Root_Instance_ActiveSite_PropertyChanged;
            _root.ActiveSiteChanging += Instance_ActiveSiteChanging;
            _root.ActiveSiteChanged += Instance_ActiveSiteChanged;
            // Prism filter: an event with no Map is a broadcast to every map view, otherwise only
            // the matching map reacts; false keeps only a weak reference to this subscriber.
            _eventAggregator.GetEvent<ActivateEvent>().Subscribe(HandleActivate, ThreadOption.UIThread, false,
                                                                 e => e.Map == null || e.Map == _map);
            _eventAggregator.GetEvent<ZoomToBoundingBoxEvent>().Subscribe(HandleZoomToBoundingBox, ThreadOption.UIThread,
                                                                          false, e => e.Map == null || e.Map == _map);
            _eventAggregator.GetEvent<ZoomToPointEvent>().Subscribe(HandleZoomToPoint, ThreadOption.UIThread, false,
                                                                    e => e.Map == null || e.Map == _map);
        }
        private void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MapYaw")
            {
                UpdateMapYaw();
            }
        }
        /// <summary>
        /// Detaches from the current ActiveSite, which is the site the handler was moved to on the
        /// last change.
        /// </summary>
        private void UnregisterEventHandlers()
        {
            _map.ViewSizeChanged -= _map_ViewSizeChanged;
            _map.ViewState.PropertyChanged -= ViewState_PropertyChanged;
            _root.ActiveSite.PropertyChanged -= Root_Instance_ActiveSite_PropertyChanged;
            _root.ActiveSiteChanging -= Instance_ActiveSiteChanging;
            _root.ActiveSiteChanged -= Instance_ActiveSiteChanged;
            _eventAggregator.GetEvent<ActivateEvent>().Unsubscribe(HandleActivate);
            _eventAggregator.GetEvent<ZoomToBoundingBoxEvent>().Unsubscribe(HandleZoomToBoundingBox);
            _eventAggregator.GetEvent<ZoomToPointEvent>().Unsubscribe(HandleZoomToPoint);
        }
        /// <summary>
        /// Scales the height symmetrically: a positive change multiplies and a negative one
        /// divides, so +0.1 turns 1000 into 1100 and -0.1 turns 1000 into about 909.09, and zooming
        /// in then out returns to the start. The change is clamped to ±0.5 and the result kept at 1
        /// or above.
        /// </summary>
        private void RelativeChangeHeightAboveGround(double relativeChange)
        {
            if (relativeChange > 0.5)
            {
                relativeChange = 0.5;
            }
            else if (relativeChange < -0.5)
            {
                relativeChange = -0.5;
            }

            double newHeight;

            if (relativeChange > 0)
            {
                newHeight = _map.ViewState.HeightAboveGround * (1 + relativeChange);
            }
            else
            {
                newHeight = _map.ViewState.HeightAboveGround / (1 - relativeChange);
            }

            double minHeight = 1.0;

            if (newHeight < minHeight)
            {
                newHeight = minHeight;
            }

            _map.ViewState.HeightAboveGround = newHeight;
        }
        /// <summary>
        /// An SRS with an affine transformation is not handed to the map; the point is first
        /// converted into its base SRS and the base SRS is used instead.
        /// </summary>
        private void SetLocation(double h, Point p, SpatialReferenceSystemInfo srs)
        {
            if (srs.UseAffineTransformation)
            {
                p = _coordinateTransformService.Convert(p, srs, srs.BaseSrs);
                srs = srs.BaseSrs;
            }

            _map.SetViewState(p, h, srs);
        }
        private void ZoomToLocation(SpatialLocation l, double heightAboveGround, HeightModes mode)
        {
            ZoomToPoint(new Point(l.X, l.Y), heightAboveGround, l.Srs, mode);
        }
        /// <summary>
        /// Height choice: Specific uses the given value, LessThanOrEqual the lower of the current
        /// and given values, and any other mode keeps the current height, so a NaN height passed
        /// with Unspecified has no effect.
        /// </summary>
        private void ZoomToPoint(Point point, double heightAboveGround, SpatialReferenceSystemInfo srs, HeightModes mode)
        {
            double h = minimum_height_above_ground;

            if (mode == HeightModes.Specific)
            {
                h = heightAboveGround;
            }
            else if (mode == HeightModes.LessThanOrEqual)
            {
                h = Math.Min(_map.ViewState.HeightAboveGround, heightAboveGround);
            }
            else
            {
                h = _map.ViewState.HeightAboveGround;
            }

            SetLocation(h, point, srs);
        }
        /// <summary>
        /// Finds the height at which the box fits the current view size and angle of view, raises
        /// it to minHeight, and centres the camera on the box.
        /// </summary>
        private void ZoomToBoundingBox(BoundingBox boundingBox, SpatialReferenceSystemInfo srs, BoundingBoxMarginType type, double leftMargin, double topMargin, double minHeight)
        {
            double newHeight = ViewHelper.CalculateHeightWhereBoundingBoxWillFitOnScreen(boundingBox, type,
                leftMargin, topMargin, Map.ViewSize.Width, Map.ViewSize.Height, ViewState.AngleOfView);
            SetLocation(Math.Max(newHeight, minHeight), boundingBox.Center, srs);
        }
        private void ExecuteHome()
        {
            // A site without its own bounding box falls back to a box computed from its units; if
            // neither is initialized, Home does nothing.
            BoundingBox boundingBox = _root.ActiveSite.HasBoundingBox ? _root.ActiveSite.BoundingBox : Site.CalculateUnitBoundingBox(_root.ActiveSite);

            if (boundingBox.IsInitialized)
            {
                double newHeight = ViewHelper.CalculateHeightWhereBoundingBoxWillFitOnScreen(boundingBox, BoundingBoxMarginType.Relative,
                    0.1, 0.1, Map.ViewSize.Width, Map.ViewSize.Height, ViewState.AngleOfView);
                newHeight = Math.Max(newHeight, minimum_height_above_ground);
                SetLocation(newHeight, boundingBox.Center, _root.ActiveSite.Srs);
            }
        }
        private void ExecuteWorld()
        {
            BoundingBox boundingBox = new BoundingBox();

            // Only each site's centre, converted to the global SRS, is added to the box, so World
            // frames the site centres and not their full extents.
            foreach (Site site in _root.Sites)
            {
                BoundingBox siteBox = site.HasBoundingBox ? site.BoundingBox : Site.CalculateUnitBoundingBox(site);
                boundingBox.Union(_coordinateTransformService.Convert(siteBox.Center, site.Srs, _globalSrs));
            }

            if (boundingBox.IsInitialized)
            {
                var z = ViewHelper.CalculateHeightWhereBoundingBoxWillFitOnScreen(boundingBox, BoundingBoxMarginType.Relative,
                    0.2, 0.2, Map.ViewSize.Width, Map.ViewSize.Height, ViewState.AngleOfView);
                z = Math.Max(z, minimum_height_above_ground);
                SetLocation(z, boundingBox.Center, _globalSrs);
            }
            else
            {
                double height = 5000000.0;
                SetLocation(height, new Point(0, 0), _globalSrs);
            }
        }
        private static void ExecuteRemoveLastVertexFromMeasurePathCommand(Vertex vertex)
        {
            vertex.MeasurePath.Remove(vertex);
        }
        private void ExecuteClearMeasurePathCommand()
        {
           _measurePath.Clear();
        }
        private void UpdateMapSrid()
        {
            // Nothing changes while the active site has no SRS.
            if (_root.ActiveSite.Srs != null)
            {
                if (_map.Srs == null)
                {
                    // A map with no SRS yet gets the base SRS of the global SRS.
                    _map.Srs = GlobalSrs.BaseSrs;
                }
                else if (_root.ActiveSite.BoundingBox != null && _root.ActiveSite.BoundingBox.IsInitialized)
                {
                    Point mapLookAtInWorldMercator = _coordinateTransformService.Convert(_map.ViewState.LookAt,
                        _map.Srs, _globalSrs);
                    Point siteCenterInWorldMercator = _coordinateTransformService.Convert(
                        _root.ActiveSite.BoundingBox.Center, _root.ActiveSite.Srs, _globalSrs);

                    // Calculate the view state lookat's distance (hypothenuse) to the site's center (in WorldMercator
                    // coordinates).
                    double distance = Math.Sqrt(Math.Pow(mapLookAtInWorldMercator.X - siteCenterInWorldMercator.X, 2) +
                        Math.Pow(mapLookAtInWorldMercator.Y - siteCenterInWorldMercator.Y, 2) +
                        Math.Pow(_map.ViewState.HeightAboveGround, 2));

                    if (distance > 1000000 && _map.Srs != _globalSrs)
                    {
                        // ChangeSrsButRetainGroundView switches the map to a base SRS while
                        // keeping the same ground position in view.
                        MapHelper.ChangeSrsButRetainGroundView(_map, _globalSrs.BaseSrs, _coordinateTransformService);
                    }
                    else if (distance < 1000000 && _map.Srs != _root.ActiveSite.Srs)
                    {
                        MapHelper.ChangeSrsButRetainGroundView(_map, _root.ActiveSite.Srs.BaseSrs, _coordinateTransformService);
                    }
                }
                else
                {
                    // Without an initialized site box, only the camera height is compared with the
                    // 1,000,000 threshold.
                    if (_map.ViewState.HeightAboveGround > 1000000 && _map.Srs != _globalSrs)
                    {
                        MapHelper.ChangeSrsButRetainGroundView(_map, _globalSrs.BaseSrs, _coordinateTransformService);
                    }
                    else if (_map.ViewState.HeightAboveGround < 1000000 && _map.Srs != _root.ActiveSite.Srs)
                    {
                        MapHelper.ChangeSrsButRetainGroundView(_map, _root.ActiveSite.Srs.BaseSrs, _coordinateTransformService);
                    }
                }
            }
        }
        private void UpdateMapYaw()
        {
            _map.Yaw = Settings.Default.MapYaw;
        }
        private void UpdateViewStateLookAtInSiteSrid()
        {
            // A failed conversion, for example because of a missing SRS, is caught below and shown
            // as no value.
            if (_map == null)
            {
                ViewStateLookAtInSiteSrid = null;
            }

            try
            {
                ViewStateLookAtInSiteSrid = _coordinateTransformService.Convert(_map.ViewState.LookAt, _map.Srs,
                    _root.ActiveSite.Srs);
            }
            catch(Exception)
            {
                ViewStateLookAtInSiteSrid = null;
            }
        }
        private void UpdateViewStateLookAtInWgs84()
        {
            if (_map == null)
            {
                ViewStateLookAtInWgs84 = null;
            }

            double latitude, longitude;

            // X holds the latitude and Y the longitude; a failed conversion yields null.
            if (_coordinateTransformService.TryConvertToWgs84(_map.ViewState.LookAt.X,
                _map.ViewState.LookAt.Y, _map.Srs, out latitude, out longitude))
            {
                ViewStateLookAtInWgs84 = new Point(latitude, longitude);
            }
            else
            {
                ViewStateLookAtInWgs84 = null;
            }
        }
        private void UpdateViewStateLookAtInWorldMercator()
        {
            if (_map == null)
            {
                ViewStateLookAtInWorldMercator = null;
            }

            try
            {
                ViewStateLookAtInWorldMercator = _coordinateTransformService.Convert(_map.ViewState.LookAt,
                    _map.Srs, _coordinateTransformService.WorldMercator);
            }
            catch(Exception)
            {
                ViewStateLookAtInWorldMercator = null;
            }
        }
        // Command Handlers
        private void ExecuteZoomIn()
        {
            RelativeChangeHeightAboveGround(-0.1);
        }
        /// <summary>
        /// The ±0.1 steps go through RelativeChangeHeightAboveGround, which keeps the height at 1
        /// or above.
        /// </summary>
        private void ExecuteZoomOut()
        {
            RelativeChangeHeightAboveGround(0.1);
        }
        /// <summary>
        /// Selected units without a position are skipped; if no selected unit has a position, the
        /// camera does not move.
        /// </summary>
        private void ExecuteFitToSelection()
        {
            BoundingBox boundingBox = new BoundingBox();

            foreach (Unit unit in _root.ActiveSite.Units)
            {
                if (unit.IsSelected)
                {
                    if (unit.Position.HasValue)
                    {
                        boundingBox.Union(unit.Position.Value.Easting, unit.Position.Value.Northing);
                    }
                }
            }

            if (boundingBox.IsInitialized)
            {
                ZoomToBoundingBox(boundingBox, _root.ActiveSite.Srs, BoundingBoxMarginType.Relative, 0.1, 0.1,
                    minimum_height_above_ground);
            }
        }
        // Command Implementation
        public virtual void OnLocation(Point location, SpatialReferenceSystemInfo srs)
        {
            if (IsPathMeasureToolEnabled)
            {
                MeasurePath.Add(new Vertex()
                {
                    Position = location,
                    Srs = srs
                });
                return;
            }
            _eventAggregator.GetEvent<LocationEvent>().Publish(new LocationEventArgs()
            {
                Sender = this,
                Map = _map,
                Location = location,
                Srs = srs
            });
        }
        public virtual void OnArea(AreaEventArgs e)
        {
            _eventAggregator.GetEvent<AreaEvent>().Publish(e);
        }
        protected void OnGlobalSrsChanged()
        {
            UpdateMapSrid();
        }
        /// <summary>
        /// The SRS comes from the entity when it carries one, otherwise from the active site. The
        /// type checks run in order, so a SpatialLocation or BoundingBox is handled before the
        /// broader interfaces.
        /// </summary>
        private void HandleActivate(ActivateEventArgs e)
        {
            SpatialReferenceSystemInfo srs;

            if (e.Entity is IHaveSpatialReferenceSystem)
            {
                srs = (e.Entity as IHaveSpatialReferenceSystem).Srs;
            }
            else
            {
                srs = _root.ActiveSite.Srs;
            }

            if (e.Entity is SpatialLocation)
            {
                SpatialLocation original = (SpatialLocation)e.Entity;
                SpatialLocation converted;
                // The location is converted to WorldMercator first; if the conversion fails, the
                // camera stays where it is.
                if (_coordinateTransformService.TryConvert(original, _coordinateTransformService.WorldMercator, out converted))
                    ZoomToPoint(new Point(converted.X, converted.Y), double.NaN, _coordinateTransformService.WorldMercator, HeightModes.Unspecified);
            }
            else if (e.Entity is Point)
            {
                ZoomToPoint((Point)e.Entity, double.NaN, srs, HeightModes.Unspecified);
            }
            else if (e.Entity is BoundingBox)
            {
                // Activated boxes are framed with 20% margins, and the height never goes below
                // 1000.
                ZoomToBoundingBox(e.Entity as BoundingBox, srs, BoundingBoxMarginType.Relative, 0.2, 0.2, 1000);
            }
            else if (e.Entity is IHaveBoundingBox && (e.Entity as IHaveBoundingBox).HasBoundingBox)
            {
                ZoomToBoundingBox((e.Entity as IHaveBoundingBox).BoundingBox, srs, BoundingBoxMarginType.Relative, 0.2, 0.2, 1000);
            }
            else if (e.Entity is IHaveSpatialLocation && (e.Entity as IHaveSpatialLocation).HasLocation(srs))
            {
                SpatialLocation location = (e.Entity as IHaveSpatialLocation).GetLocation(srs);
                ZoomToPoint((Point)location, double.NaN, srs, HeightModes.Unspecified);
            }
        }
        private void HandleZoomToBoundingBox(ZoomToBoundingBoxEventArgs e)
        {
            // A null SRS in the event means the box is in the map's current SRS.
            ZoomToBoundingBox(e.BoundingBox, e.Srs != null ? e.Srs : _map.Srs, e.MarginType, e.LeftMargin, e.TopMargin,
                e.MinimumHeightAboveGround);
        }
        private void HandleZoomToPoint(ZoomToPointEventArgs e)
        {
            ZoomToPoint(e.Point, e.HeightAboveGround, e.Srs, e.HeightMode);
        }
        private void _map_ViewSizeChanged(object sender, EventArgs e)
        {
            UpdateMapSrid();
        }
        /// <summary>
        /// The handler detaches itself while UpdateMapSrid runs, so any PropertyChanged raised by
        /// _map.ViewState during the SRS switch does not call back into it recursively.
        /// </summary>
        private void ViewState_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _map.ViewState.PropertyChanged -= ViewState_PropertyChanged;
            UpdateMapSrid();
            _map.ViewState.PropertyChanged += ViewState_PropertyChanged;
            UpdateViewStateLookAtInSiteSrid();
            UpdateViewStateLookAtInWgs84();
            UpdateViewStateLookAtInWorldMercator();
        }
        /// <summary>
        /// Moves the site PropertyChanged handler from the old site to the new one, so only the
        /// active site's SRS changes reach UpdateMapSrid.
        /// </summary>
        private void Instance_ActiveSiteChanging(object sender, ActiveSiteChangingEventArgs e)
        {
            // Detach EventHandler for Root.Instance.ActiveSite.PropertyChanged from old site.
            if (e.OldSite != null)
            {
                e.OldSite.PropertyChanged -= Root_Instance_ActiveSite_PropertyChanged;
            }

            // Attach Prop EventHandler for Root.Instance.ActiveSite.PropertyChanged to new site.
            if (e.NewSite != null)
            {
                e.NewSite.PropertyChanged += Root_Instance_ActiveSite_PropertyChanged;
            }
        }
        /// <summary>
        /// The WGS84 look-at does not depend on the active site, so only the site and WorldMercator
        /// values are recomputed.
        /// </summary>
        private void Instance_ActiveSiteChanged(object sender, EventArgs e)
        {
            UpdateMapSrid();
            UpdateViewStateLookAtInSiteSrid();
            UpdateViewStateLookAtInWorldMercator();
        }
        private void Root_Instance_ActiveSite_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only an SRS change matters here; other site properties do not affect the map's
            // coordinate system.
            if (e.PropertyName == "Srs")
            {
                UpdateMapSrid();
            }
        }

        public DelegateCommand WorldCommand { get; private set; }
        public DelegateCommand HomeCommand { get; private set; }
        public DelegateCommand ShowAllUnitsCommand { get; private set; }
        public DelegateCommand ZoomInCommand { get; private set; }
        public DelegateCommand ZoomOutCommand { get; private set; }
        public DelegateCommand FitToSelectionCommand { get; private set; }
        public static DelegateCommand<Vertex> RemoveVertexFromMeasurePathCommand { get; set; }
        public DelegateCommand ClearMeasurePathCommand { get; private set; }
        /// <summary>
        /// The setter only stores the map and raises PropertyChanged; handlers are attached by
        /// ViewLoaded, not here.
        /// </summary>
        public Map Map
        {
            get { return _map; }
            set
            {
                _map = value;
                RaisePropertyChanged("Map");
            }
        }
        public SpatialReferenceSystemInfo GlobalSrs
        {
            get
            {
                return _globalSrs;
            }
            // Assigning a different SRS re-evaluates the map SRS before notifying bindings;
            // assigning the same instance does nothing.
            set
            {
                if (value != _globalSrs)
                {
                    _globalSrs = value;
                    OnGlobalSrsChanged();
                    RaisePropertyChanged("GlobalSrs");
                }
            }
        }
        /// <summary>
        /// The three look-at properties are null when a conversion fails, and they raise
        /// PropertyChanged only when the value really changes.
        /// </summary>
        public Point? ViewStateLookAtInSiteSrid
        {
            get
            {
                return _viewStateLookAtInSiteSrid;
            }
            set
            {
                if (value != _viewStateLookAtInSiteSrid)
                {
                    _viewStateLookAtInSiteSrid = value;
                    RaisePropertyChanged("ViewStateLookAtInSiteSrid");
                }
            }
        }
        public Point? ViewStateLookAtInWgs84
        {
            get
            {
                return _viewStateLookAtInWgs84;
            }
            set
            {
                if (value != _viewStateLookAtInWgs84)
                {
                    _viewStateLookAtInWgs84 = value;
                    RaisePropertyChanged("ViewStateLookAtInWgs84");
                }
            }
        }
        public Point? ViewStateLookAtInWorldMercator
        {
            get
            {
                return _viewStateLookAtInWorldMercator;
            }
            set
            {
                if (value != _viewStateLookAtInWorldMercator)
                {
                    _viewStateLookAtInWorldMercator = value;
                    RaisePropertyChanged("ViewStateLookAtInWorldMercator");
                }
            }
        }
        public bool IsPathMeasureToolEnabled
        {
            get { return _isPathMeasureToolEnabled; }
            // Turning the tool on or off clears MeasurePath, so a new measurement never continues
            // an old path.
            set
            {
                if (value != _isPathMeasureToolEnabled)
                {
                    _isPathMeasureToolEnabled = value;
                    OnIsPathMeasureToolEnabledChanged();
                    RaisePropertyChanged("IsPathMeasureToolEnabled");
                }
            }
        }
        private void OnIsPathMeasureToolEnabledChanged()
        {
            MeasurePath.Clear();
        }
        public MeasurePath MeasurePath => _measurePath;
        public Root Root => _root;
    }
}
