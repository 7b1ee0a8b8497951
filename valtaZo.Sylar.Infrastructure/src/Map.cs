/*
 * The model of one map window (the main map or a floating one), handed to the map's regions as their
 * context: the spatial reference system, where the view looks from (ViewState), the view's size in
 * pixels, its yaw in degrees, the trail length and the overlay settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using Microsoft.Practices.Prism.Regions;

namespace valtaZo.Sylar.Infrastructure
{
    public class Map : INotifyPropertyChanged
    {
        private SpatialReferenceSystemInfo _srs;
        private ViewState _viewState = new ViewState();
        private Size _viewSize;
        private double _yaw;
        private TimeSpan _tailDuration;
        private bool _isBaseMapVisible = true;
        private bool _useFixedResolutionMap = true;
        private Point _mousePosition;
        private bool _isMouseOver;

        public SpatialReferenceSystemInfo Srs
        {
            get => _srs;
            set { if (Set(ref _srs, value)) SrsChanged?.Invoke(this, EventArgs.Empty); }
        }

        public ViewState ViewState { get => _viewState; set => Set(ref _viewState, value); }

        public Size ViewSize
        {
            get => _viewSize;
            set { if (Set(ref _viewSize, value)) ViewSizeChanged?.Invoke(this, EventArgs.Empty); }
        }

        public double Yaw
        {
            get => _yaw;
            set { if (Set(ref _yaw, value)) YawChanged?.Invoke(this, EventArgs.Empty); }
        }

        public TimeSpan TailDuration
        {
            get => _tailDuration;
            set { if (Set(ref _tailDuration, value)) TailDurationChanged?.Invoke(this, EventArgs.Empty); }
        }

        public bool IsBaseMapVisible { get => _isBaseMapVisible; set => Set(ref _isBaseMapVisible, value); }
        public bool UseFixedResolutionMap { get => _useFixedResolutionMap; set => Set(ref _useFixedResolutionMap, value); }
        public Point MousePosition { get => _mousePosition; set => Set(ref _mousePosition, value); }
        public bool IsMouseOver { get => _isMouseOver; set => Set(ref _isMouseOver, value); }

        public List<MapOverlaySettings> OverlaySettings { get; set; } = new List<MapOverlaySettings>();

        public IRegionManager RegionManager { get; set; }

        public double GetGroundResolution() =>
            MapHelper.CalculateGroundResolution(_viewState.HeightAboveGround, _viewSize.Width, _viewSize.Height);

        public Point GetMapPosition(Point viewPosition) => MapHelper.GetMapPosition(viewPosition, _viewSize, _viewState, _yaw);

        public Point GetViewPosition(Point mapPosition) => MapHelper.GetViewPosition(mapPosition, _viewSize, _viewState, _yaw);

        /// <summary>
        /// The map area the view shows (around its corners when the map is turned).
        /// </summary>
        public BoundingBox GetBoundingBox()
        {
            var box = new BoundingBox();
            box.Union(GetMapPosition(new Point(0, 0)));
            box.Union(GetMapPosition(new Point(_viewSize.Width, 0)));
            box.Union(GetMapPosition(new Point(0, _viewSize.Height)));
            box.Union(GetMapPosition(new Point(_viewSize.Width, _viewSize.Height)));
            return box;
        }

        /// <summary>
        /// Moves the view; the new system is in place before the view state reports its change.
        /// </summary>
        public void SetViewState(Point lookAt, double heightAboveGround, SpatialReferenceSystemInfo srs)
        {
            var srsChanged = srs != _srs;
            _srs = srs;
            _viewState.Set(heightAboveGround, lookAt);
            if (srsChanged)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Srs)));
                SrsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Looks at the box's centre from the height at which the box with its margins (absolute, or
        /// relative to its size per side) fills the view, but not lower than <paramref name="minimumHeight"/>.
        /// </summary>
        public void ZoomToBoundingBox(BoundingBox box, SpatialReferenceSystemInfo srs, BoundingBoxMarginType marginType,
            double leftMargin, double topMargin, double minimumHeight)
        {
            var width = marginType == BoundingBoxMarginType.Absolute ? box.Width + 2 * leftMargin : box.Width * (1 + 2 * leftMargin);
            var height = marginType == BoundingBoxMarginType.Absolute ? box.Height + 2 * topMargin : box.Height * (1 + 2 * topMargin);
            var resolution = Math.Max(width / _viewSize.Width, height / _viewSize.Height);
            var heightAboveGround = resolution * Math.Max(_viewSize.Width, _viewSize.Height) / (2 * Math.Tan(ViewState.AngleOfView / 2));
            SetViewState(box.Center, Math.Max(heightAboveGround, minimumHeight), srs);
        }

        public event EventHandler SrsChanged;
        public event EventHandler ViewSizeChanged;
        public event EventHandler YawChanged;
        public event EventHandler TailDurationChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        private bool Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            return true;
        }
    }

    /// <summary>
    /// Where a map view looks at (in the map's system) and from what height above the ground.
    /// </summary>
    public class ViewState : INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// The view's angle of view (radians) along its longer side.
        /// </summary>
        public static double AngleOfView = Math.PI / 2;

        private double _heightAboveGround;
        private Point _lookAt;

        public double HeightAboveGround
        {
            get => _heightAboveGround;
            set { if (value != _heightAboveGround) { _heightAboveGround = value; OnPropertyChanged(nameof(HeightAboveGround)); } }
        }

        public Point LookAt
        {
            get => _lookAt;
            set { if (value != _lookAt) { _lookAt = value; OnPropertyChanged(nameof(LookAt)); } }
        }

        public bool IsValid => _heightAboveGround > 0 && !double.IsNaN(_lookAt.X) && !double.IsNaN(_lookAt.Y)
            && !double.IsInfinity(_lookAt.X) && !double.IsInfinity(_lookAt.Y);

        public void Set(double heightAboveGround, Point lookAt)
        {
            HeightAboveGround = heightAboveGround;
            LookAt = lookAt;
        }

        public object Clone() => new ViewState { _heightAboveGround = _heightAboveGround, _lookAt = _lookAt };

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
