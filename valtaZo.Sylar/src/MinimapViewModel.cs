/*
 * Drives a small second map that shows the active site's area and marks the part the main map
 * currently shows. Four steps run in a fixed order, each using the result of the one before: build
 * the bounding box, size the minimap view, set its height and center to fit the box, then project
 * the main view into it as ViewRectangle. The chain reruns when the main map, the active site or
 * the settings change, and (throttled) when units are added or move. ViewLoaded attaches the
 * handlers, ViewUnloaded detaches them, and SetLookAt steers the main map from a minimap point.
 */
using System;
using System.Windows;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;
using System.Linq;
using System.ComponentModel;
using System.Collections.Specialized;
using valtaZo.Sylar.Properties;

namespace valtaZo.Sylar
{
    internal class MinimapViewModel : MapContextViewModel
    {
        #region Constructors

        public MinimapViewModel(IEventAggregator eventAggregator, ICoordinateTransformService coordinateTransformService)
        {
            _eventAggregator = eventAggregator;
            _coordinateTransformService = coordinateTransformService;
            // The minimap takes its rotation from the same setting that
            // Properties_Settings_Default_PropertyChanged reapplies on every settings change.
            _miniMap.Yaw = global::valtaZo.Sylar.Properties.Settings.Default.MapYaw;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Lower limit on the height set in UpdateViewState, whatever height the fit calculation
        /// returns.
        /// </summary>
        private static double MinimumHeightAboveGround = 10;
        /// <summary>
        /// Share of the main view's dominant side that the minimap view takes; see UpdateViewSize.
        /// </summary>
        public static double SizeFactor = 0.2;

        private readonly IEventAggregator _eventAggregator;
        private readonly ICoordinateTransformService _coordinateTransformService;

        private Site _currentSite;
        private readonly Map _miniMap = new Map { UseFixedResolutionMap = false };
        private BoundingBox _boundingBox = new BoundingBox();
        /// <summary>
        /// Starts at DateTime.MinValue, so the first unit change always passes the two-minute test
        /// in OnUnitAddedOrLocationChanged.
        /// </summary>
        private DateTime _lastUpdateOfMiniMapViewStateTimeStamp;
        private Rect _viewRectangle;

        #endregion

        #region Properties

        public Map MinimapMap
        {
            get { return _miniMap; }
        }
        public Rect ViewRectangle
        {
            get { return _viewRectangle; }
            set
            {
                if (value != _viewRectangle)
                {
                    _viewRectangle = value;
                    RaisePropertyChanged("ViewRectangle");
                }
            }
        }

        #endregion

        #region Methods

        #region Private

        private void RegisterEventHandlers()
        {
            Properties.Settings.Default.PropertyChanged += Properties_Settings_Default_PropertyChanged;
            Root.Instance.ActiveSiteChanged += Instance_ActiveSiteChanged;
        }

        private void UnregisterEventHandlers()
        {
            Properties.Settings.Default.PropertyChanged -= Properties_Settings_Default_PropertyChanged;
            Root.Instance.ActiveSiteChanged -= Instance_ActiveSiteChanged;
        }

        /// <summary>
        /// Starts from the site's own box. If that box is empty, or the minimap is not locked to
        /// it, the units' box enlarged by InflateRelative(1.5, 1.5) is merged in. The result is
        /// converted from the site's SRS to the minimap's, and an invalid box becomes a fresh empty
        /// one.
        /// </summary>
        private void UpdateBoundingBox()
        {
            BoundingBox boundingBox = new BoundingBox();
            boundingBox.Union(Root.Instance.ActiveSite.BoundingBox);

            if (!boundingBox.IsInitialized || !global::valtaZo.Sylar.Properties.Settings.Default.IsMinimapLockedToSiteBoundingBox)
            {
                BoundingBox largeBoundingBox = Site.CalculateUnitBoundingBox(Root.Instance.ActiveSite);
                if (largeBoundingBox.IsValid)
                {
                    largeBoundingBox.InflateRelative(1.5, 1.5);

                    boundingBox.Union(largeBoundingBox);
                }
            }

            if (boundingBox.IsValid)
            {
                _boundingBox = _coordinateTransformService.Convert(boundingBox, Root.Instance.ActiveSite.Srs, _miniMap.Srs);
            }
            else
            {
                _boundingBox = new BoundingBox();
            }
        }

        private void UpdateViewSize()
        {
            if (Map != null)
            {
                // The box is turned by the main map's yaw, not the minimap's.
                BoundingBox rotatedBoundingBox = BoundingBox.FromtWidthHeightRotation(_boundingBox.Width, _boundingBox.Height, Map.Yaw);

                // Take a 1000x500 main view and a 400x100 rotated box: the width ratio 0.4 beats
                // the height ratio 0.2, so the minimap is 200 wide and 200/400*100 = 50 high. A
                // 100x400 box gives 0.1 against 0.8, so the minimap is 100 high and 25 wide.
                if ((rotatedBoundingBox.Width / Map.ViewSize.Width) > (rotatedBoundingBox.Height / Map.ViewSize.Height))
                {
                    _miniMap.ViewSize = new Size(Map.ViewSize.Width * SizeFactor, Map.ViewSize.Width * SizeFactor / rotatedBoundingBox.Width * rotatedBoundingBox.Height);
                }
                else
                {
                    _miniMap.ViewSize = new Size(Map.ViewSize.Height * SizeFactor / rotatedBoundingBox.Height * rotatedBoundingBox.Width, Map.ViewSize.Height * SizeFactor);
                }
            }
        }

        private void UpdateViewState()
        {
            // Needs the minimap ViewSize set by UpdateViewSize. The fit height is raised to at
            // least MinimumHeightAboveGround, and the view is centered on the box.
            double minHeight = ViewHelper.CalculateHeightWhereBoundingBoxWillFitOnScreen(_boundingBox, BoundingBoxMarginType.Absolute, 0, 0, _miniMap.ViewSize.Width, _miniMap.ViewSize.Height, ViewState.AngleOfView);

            _miniMap.ViewState.Set(Math.Max(MinimumHeightAboveGround, minHeight), _boundingBox.Center);
        }

        private void UpdateViewRectangle()
        {
            if (Map != null)
            {
                // Only the top-left and bottom-right screen corners are carried over, each going
                // from screen to main-map position, to minimap SRS, to minimap screen. The result
                // is therefore an axis-aligned rectangle, and Math.Abs keeps its width and height
                // non-negative whichever way the corners land.
                Point positionAtTopLeft = Map.GetMapPosition(new Point(0, 0));
                Point positionAtBottomRight = Map.GetMapPosition(new Point(Map.ViewSize.Width, Map.ViewSize.Height));

                Point positionAtTopLeftInMinimap = _coordinateTransformService.Convert(positionAtTopLeft, Map.Srs, _miniMap.Srs);
                Point positionAtBottomRightInMinimap = _coordinateTransformService.Convert(positionAtBottomRight, Map.Srs, _miniMap.Srs);

                Point viewPositionAtTopLeft = _miniMap.GetViewPosition(positionAtTopLeftInMinimap);
                Point viewPositionAtBottomRight = _miniMap.GetViewPosition(positionAtBottomRightInMinimap);

                ViewRectangle = new Rect(viewPositionAtTopLeft.X, viewPositionAtTopLeft.Y, Math.Abs(viewPositionAtBottomRight.X - viewPositionAtTopLeft.X), Math.Abs(viewPositionAtBottomRight.Y - viewPositionAtTopLeft.Y));
            }
            else
            {
                ViewRectangle = new Rect();
            }
        }

        /// <summary>
        /// Moves the size and view-state handlers from the old map to the new one, so only the
        /// current main map drives UpdateViewSize and UpdateViewRectangle.
        /// </summary>
        protected override void OnMapChanging(Map oldMap, Map newMap)
        {
            base.OnMapChanging(oldMap, newMap);

            if (oldMap != null)
            {
                oldMap.ViewSizeChanged -= NewMap_ViewSizeChanged;
                oldMap.ViewState.PropertyChanged -= ViewState_PropertyChanged;
            }

            if (newMap != null)
            {
                newMap.ViewSizeChanged += NewMap_ViewSizeChanged;
                newMap.ViewState.PropertyChanged += ViewState_PropertyChanged;
            }
        }

        protected override void OnMapChanged()
        {
            base.OnMapChanged();

            if (Map != null)
            {
                // The minimap adopts the main map's SRS here. OnActiveSiteChanged replaces it with
                // the site's base SRS or WorldMercator, so whichever of the two runs last decides.
                MinimapMap.Srs = Map.Srs;
            }

            UpdateBoundingBox();
            UpdateViewSize();
            UpdateViewState();
            UpdateViewRectangle();
        }

        /// <summary>
        /// Needs a non-null ActiveSite, which it dereferences. Unit handlers move from the previous
        /// site to the new one, every existing unit included, before the chain is rebuilt.
        /// </summary>
        protected void OnActiveSiteChanged()
        {
            if (_currentSite != null)
            {
                _currentSite.Units.CollectionChanged -= Units_CollectionChanged;

                foreach (Unit unit in _currentSite.Units)
                {
                    unit.PropertyChanged -= unit_PropertyChanged;
                }
            }

            _currentSite = Root.Instance.ActiveSite;

            _currentSite.Units.CollectionChanged += Units_CollectionChanged;

            foreach (Unit unit in _currentSite.Units)
            {
                unit.PropertyChanged += unit_PropertyChanged;
            }

            if (Root.Instance.ActiveSite.Srs != null)
            {
                _miniMap.Srs = Root.Instance.ActiveSite.Srs.BaseSrs;
            }
            else
            {
                _miniMap.Srs = _coordinateTransformService.WorldMercator;
            }

            UpdateBoundingBox();
            UpdateViewSize();
            UpdateViewState();
            UpdateViewRectangle();
        }

        protected void OnUnitAddedOrLocationChanged(Unit unit)
        {
            DateTime timeStamp = DateTime.Now;
            // Rebuilds only when more than two minutes have passed since the last rebuild, or when
            // the unit has a position outside the current box. A unit moving inside the box one
            // minute after a rebuild is ignored, and the timestamp only advances when a rebuild
            // runs.
            if (timeStamp - _lastUpdateOfMiniMapViewStateTimeStamp > TimeSpan.FromMinutes(2) || (unit.Position.HasValue && !_boundingBox.Contains(unit.Position.Value.ToPoint())))
            {
                UpdateBoundingBox();
                UpdateViewSize();
                UpdateViewState();
                UpdateViewRectangle();

                _lastUpdateOfMiniMapViewStateTimeStamp = timeStamp;
            }
        }

        #endregion

        #region MapContextViewModel overrides

        public override void ViewLoaded(Map map)
        {
            base.ViewLoaded(map);

            RegisterEventHandlers();
            // Attaches to the current site's units and builds the first view.
            OnActiveSiteChanged();
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();

            UnregisterEventHandlers();

            // _currentSite is kept, so a later OnActiveSiteChanged removes the same handlers
            // again, which does nothing for delegates already detached.
            if (_currentSite != null)
            {
                _currentSite.Units.CollectionChanged -= Units_CollectionChanged;

                foreach (Unit unit in _currentSite.Units)
                {
                    unit.PropertyChanged -= unit_PropertyChanged;
                }
            }
        }

        #endregion

        #region Public

        public void SetLookAt(Point p)
        {
            if (Map != null)
            {
                // p is in the minimap's SRS and is converted to the main map's SRS before it
                // becomes the main map's look-at point.
                Map.ViewState.LookAt = _coordinateTransformService.Convert(p, _miniMap.Srs, Map.Srs);
            }
        }

        #endregion

        #endregion

        #region EventHandlers
        private void NewMap_ViewSizeChanged(object sender, EventArgs e)
        {
            UpdateViewSize();
        }


        private void ViewState_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateViewRectangle();
        }

        private void Properties_Settings_Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _miniMap.Yaw = global::valtaZo.Sylar.Properties.Settings.Default.MapYaw;
            UpdateBoundingBox();
            UpdateViewSize();
            UpdateViewState();
            UpdateViewRectangle();
        }

        private void Instance_ActiveSiteChanged(object sender, EventArgs e)
        {
            OnActiveSiteChanged();
        }

        void Units_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                // Each new unit can trigger a rebuild and is then watched for Position changes;
                // removed units stop being watched.
                foreach (Unit unit in e.NewItems.OfType<Unit>())
                {
                    OnUnitAddedOrLocationChanged(unit);
                    unit.PropertyChanged += unit_PropertyChanged;
                }
            }

            if (e.OldItems != null)
            {
                foreach (Unit unit in e.OldItems.OfType<Unit>())
                {
                    unit.PropertyChanged -= unit_PropertyChanged;
                }
            }
        }

        void unit_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Position"))
            {
                OnUnitAddedOrLocationChanged(sender as Unit);
            }
        }
        #endregion
    }
}
