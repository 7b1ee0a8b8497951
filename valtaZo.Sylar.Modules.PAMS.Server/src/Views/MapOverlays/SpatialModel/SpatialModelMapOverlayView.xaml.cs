/*
 * Draws devices and fixed objects as 3D models over a map, placing each model relative to a camera
 * that follows the map's view state. The Loaded handler takes the Map from the Prism region
 * context, hands it to the view model, subscribes to view-state, collection, item and unit events,
 * then builds the scene. Two dictionaries link each shown entity to its visual and mirror the
 * children of SceneRoot and DevicesRoot; single visuals are added and removed through paired
 * helpers that update both. Any view-state change moves the camera and recomputes every transform,
 * because transforms are stored relative to the camera position.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Media3D;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views.MapOverlays.SpatialModel
{
    /// <summary>
    /// Interaction logic for SpatialModelMapOverlayView.xaml
    /// </summary>
    public partial class SpatialModelMapOverlayView : UserControl
    {
        /// <summary>
        /// Master data root passed to the constructor. The full rebuilds and the unit-visibility
        /// handler enumerate its devices and fixed objects rather than the view model's
        /// collections.
        /// </summary>
        private readonly ServerRoot _serverRoot;

        /// <summary>
        /// The map's look-at point gives X and Y, and its height above ground gives Z.
        /// SetVisual3DTransform subtracts it from every object position, so it must be current
        /// before any transform is computed.
        /// </summary>
        private Point3D _cameraPosition;
        private readonly Dictionary<valtaZo.PAMS.DataAccess.Geometry, MeshGeometry3D> _meshes = new Dictionary<valtaZo.PAMS.DataAccess.Geometry, MeshGeometry3D>();
        /// <summary>
        /// Only devices that currently have a visual are keys. AddOrRemoveDevice checks ContainsKey
        /// first, keeping at most one visual per device, since Dictionary.Add throws on a
        /// duplicate.
        /// </summary>
        private readonly Dictionary<Device, Visual3D> _deviceVisual3Ds = new Dictionary<Device, Visual3D>();
        /// <summary>
        /// One visual per enabled fixed object, each also a child of SceneRoot.
        /// </summary>
        private readonly Dictionary<FixedObject, Visual3D> _fixedObjectVisual3Ds = new Dictionary<FixedObject, Visual3D>();

        public SpatialModelMapOverlayView(ServerRoot serverRoot)
        {
            _serverRoot = serverRoot;

            InitializeComponent();

            Loaded += SpatialModelMapOverlayView_Loaded;
            Unloaded += SpatialModelMapOverlayView_Unloaded;
        }

        #region Viewmodel Registration

        /// <summary>
        /// Unity sets this by property injection after the constructor runs, so it is available in
        /// Loaded. The getter yields null when DataContext holds another type.
        /// </summary>
        [Dependency]
        public SpatialModelMapOverlayViewModel Model
        {
            get { return DataContext as SpatialModelMapOverlayViewModel; }
            set { DataContext = value; }
        }

        private void SpatialModelMapOverlayView_Loaded(object sender, RoutedEventArgs e)
        {
            // The region context must hold a Map. Otherwise the cast yields null and map.ViewState
            // below throws.
            Map map = (Microsoft.Practices.Prism.Regions.RegionContext.GetObservableContext(this).Value as Map);

            // This must run before RegisterEventHandlers, which reads Model.Map.ViewState.
            Model.ViewLoaded(map);

            RegisterEventHandlers();

            // The camera position is set first because both rebuilds below compute each new
            // transform relative to it.
            UpdateCameraPosition(map.ViewState);
            UpdateDevices();
            UpdateFixedObjects();

            // The camera width reads the control's ActualWidth and ActualHeight, and device
            // transforms are then reapplied against the current camera.
            UpdateCameraWidth(map.ViewState);
            UpdateDeviceTransforms();
        }

        private void SpatialModelMapOverlayView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Handlers are detached while Model still exposes the same Map and collections they
            // were attached to, so the unloaded view stops reacting to model changes.
            UnregisterEventHandlers();
            Model.ViewUnloaded();
        }
        #endregion

        #region ModelChanged Event Handlers

        /// <summary>
        /// Each item already present is also subscribed, because CollectionChanged does not report
        /// property changes of items.
        /// </summary>
        private void RegisterEventHandlers()
        {
            Model.Map.ViewState.PropertyChanged += ViewState_PropertyChanged;
            Model.Devices.CollectionChanged += Devices_CollectionChanged;
            Model.FixedObjects.CollectionChanged += FixedObjects_CollectionChanged;
            Model.UnitShowRelatedDataChanged += Model_UnitShowRelatedDataChanged;
            Model.UnitPositionChanged += Model_UnitPositionChanged;
            foreach (Device device in Model.Devices)
            {
                device.PropertyChanged += device_PropertyChanged;
            }
            foreach (FixedObject fixedObject in Model.FixedObjects)
            {
                fixedObject.PropertyChanged += fixedObject_PropertyChanged;
            }
        }

        /// <summary>
        /// This mirrors RegisterEventHandlers, detaching from the items currently in the
        /// collections.
        /// </summary>
        private void UnregisterEventHandlers()
        {
            Model.Map.ViewState.PropertyChanged -= ViewState_PropertyChanged;
            Model.Devices.CollectionChanged -= Devices_CollectionChanged;
            Model.FixedObjects.CollectionChanged -= FixedObjects_CollectionChanged;
            Model.UnitShowRelatedDataChanged -= Model_UnitShowRelatedDataChanged;
            Model.UnitPositionChanged -= Model_UnitPositionChanged;
            foreach (Device device in Model.Devices)
            {
                device.PropertyChanged -= device_PropertyChanged;
            }
            foreach (FixedObject fixedObject in Model.FixedObjects)
            {
                fixedObject.PropertyChanged -= fixedObject_PropertyChanged;
            }
        }

        private void ViewState_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any view-state property change triggers the full update. The camera moves before the
            // transforms because each transform subtracts _cameraPosition.
            ViewState viewState = sender as ViewState;

            UpdateCameraPosition(viewState);

            UpdateCameraWidth(viewState);

            UpdateFixedObjectTransforms();
            UpdateDeviceTransforms();
        }

        private void UpdateCameraPosition(ViewState viewState)
        {
            _cameraPosition = new Point3D(viewState.LookAt.X, viewState.LookAt.Y, viewState.HeightAboveGround);
        }

        private void UpdateFixedObjectTransforms()
        {
            foreach (KeyValuePair<FixedObject, Visual3D> kv in _fixedObjectVisual3Ds)
            {
                UpdateFixedObjectVisual3DTransform(kv.Key, kv.Value);
            }
        }

        private void UpdateDeviceTransforms()
        {
            foreach (KeyValuePair<Device, Visual3D> kv in _deviceVisual3Ds)
            {
                UpdateDeviceVisual3DTransform(kv.Key, kv.Value);
            }
        }

        /// <summary>
        /// Every master-data device attached to the changed unit is re-evaluated, so toggling the
        /// unit's ShowRelatedData adds or removes just those devices' visuals.
        /// </summary>
        private void Model_UnitShowRelatedDataChanged(object sender, UnitChangedEventArgs e)
        {
            foreach (Device device in _serverRoot.MasterData.Devices.Where(d => d.Unit == e.Unit))
            {
                AddOrRemoveDevice(device);
            }
        }

        private void Model_UnitPositionChanged(object sender, UnitChangedEventArgs e)
        {
            // A unit without a position leaves its devices' transforms as they are.
            if (e.Unit == null || !e.Unit.Position.HasValue) return;

            // Only devices that already have a visual are moved. Hidden devices get their
            // transform when AddDeviceVisual3D creates one.
            foreach (Device device in _deviceVisual3Ds.Keys.Where(d => d.Unit == e.Unit))
            {
                UpdateDeviceVisual3DTransform(device, _deviceVisual3Ds[device]);
            }
        }

        private void UpdateCameraWidth(ViewState viewState)
        {
            // Ground resolution times the pixel width gives the visible ground width. For example,
            // 0.5 units per pixel on an 800-pixel-wide control gives a camera width of 400.
            Camera.Width = MapHelper.CalculateGroundResolution(viewState.HeightAboveGround, ActualWidth, ActualHeight) * ActualWidth;
        }

        private void FixedObjects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // remove old
            if (e.OldItems != null)
            {
                // Handlers are detached from each removed object. RemoveFixedObjectVisual3D
                // indexes the dictionary, which throws when the object has no visual.
                foreach (FixedObject fixedObject in e.OldItems.Cast<FixedObject>())
                {
                    fixedObject.PropertyChanged -= fixedObject_PropertyChanged;
                    if (fixedObject.IsEnabled)
                    {
                        RemoveFixedObjectVisual3D(fixedObject);
                    }
                }
            }

            // add new
            if (e.NewItems != null)
            {
                foreach (FixedObject fixedObject in e.NewItems.Cast<FixedObject>())
                {
                    // New objects are subscribed whether enabled or not, so enabling one later
                    // raises PropertyChanged and creates its visual.
                    fixedObject.PropertyChanged += fixedObject_PropertyChanged;

                    if (fixedObject.IsEnabled)
                    {
                        AddFixedObjectVisual3D(fixedObject);
                    }
                }
            }

            // reset
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // A Reset reports no old or new items, so every current item is subscribed again
                // and the whole scene is rebuilt from master data.
                foreach (FixedObject fixedObject in Model.FixedObjects)
                {
                    fixedObject.PropertyChanged += fixedObject_PropertyChanged;
                }
                UpdateFixedObjects();
            }
        }

        private void fixedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FixedObject fixedObject = sender as FixedObject;
            // Any property change rebuilds the visual. The old one is dropped if present, and a
            // new one is made only while IsEnabled holds, so disabling removes it and
            // AddFixedObjectVisual3D never meets a duplicate key.
            if (_fixedObjectVisual3Ds.ContainsKey(fixedObject))
            {
                RemoveFixedObjectVisual3D(fixedObject);
            }
            if (fixedObject.IsEnabled)
            {
                AddFixedObjectVisual3D(fixedObject);
            }
        }
        #endregion

        #region FixedObject Visual Callbacks
        private void UpdateFixedObjects()
        {
            // This clears every child of SceneRoot, not only tracked ones, then re-adds a visual
            // for each enabled fixed object.
            SceneRoot.Children.Clear();
            _fixedObjectVisual3Ds.Clear();
            foreach (FixedObject fixedObject in _serverRoot.MasterData.FixedObjects)
            {
                if (fixedObject.IsEnabled)
                {
                    AddFixedObjectVisual3D(fixedObject);
                }
            }
        }

        /// <summary>
        /// Callers must ensure the object has no visual yet, because Dictionary.Add throws on a
        /// duplicate key.
        /// </summary>
        private void AddFixedObjectVisual3D(FixedObject fixedObject)
        {
            // create visual
            Visual3D visual3D = CreateFixedObjectVisual3D(fixedObject);

            // set transform
            UpdateFixedObjectVisual3DTransform(fixedObject, visual3D);

            // configure
            _fixedObjectVisual3Ds.Add(fixedObject, visual3D);
            SceneRoot.Children.Add(visual3D);
        }

        private void RemoveFixedObjectVisual3D(FixedObject fixedObject)
        {
            // Indexing throws KeyNotFoundException when the object has no visual, so callers check
            // ContainsKey or IsEnabled first.
            Visual3D visual3D = _fixedObjectVisual3Ds[fixedObject];
            _fixedObjectVisual3Ds.Remove(fixedObject);
            SceneRoot.Children.Remove(visual3D);
        }

        private Visual3D CreateFixedObjectVisual3D(FixedObject entity)
        {
            // get material
            var material = FindResource("FixedObjectMaterial") as System.Windows.Media.Media3D.Material;

            // build geometry
            Binding geometryBinding = new Binding("SpatialModel.Geometry")
            {
                Source = entity,
                Converter = new GeometryToMeshGeometry3DConverter()
            };
            GeometryModel3D geometryModel3D = new GeometryModel3D()
            {
                Material = material,
                BackMaterial = material
            };
            // The mesh is bound rather than assigned, so it is recomputed through
            // GeometryToMeshGeometry3DConverter whenever the entity reports a change to
            // SpatialModel.Geometry.
            BindingOperations.SetBinding(geometryModel3D, GeometryModel3D.GeometryProperty, geometryBinding);

            // build fixed object
            ModelUIElement3D modelUIElement3D = new ModelUIElement3D()
            {
                Model = geometryModel3D
            };
            // ModelUIElement3D is used because it raises mouse events, which drive highlighting
            // and the tooltip.
            modelUIElement3D.MouseEnter += fixedObjectVisual3D_MouseEnter;
            modelUIElement3D.MouseLeave += fixedObjectVisual3D_MouseLeave;

            return modelUIElement3D;
        }

        private void UpdateFixedObjectVisual3DTransform(FixedObject fixedObject, Visual3D visual3D)
        {
            SpatialLocation location;
            // Latitude and longitude are converted from WGS84 into the map's SRS. If conversion
            // fails the visual keeps its current transform, which for a new visual is none.
            if (!Model.CoordinateTransformService.TryConvertFromWgs84(fixedObject.Latitude, fixedObject.Longitude, Model.Map.Srs, out location)) return;
            // Yaw, pitch and roll go straight to Math.Cos and Math.Sin, so they are taken as
            // radians. Altitude is used as the height unchanged.
            SetVisual3DTransform(visual3D, fixedObject.Yaw, fixedObject.Pitch, fixedObject.Roll, location.X, location.Y, fixedObject.Altitude);
        }

        private void fixedObjectVisual3D_MouseEnter(object sender, MouseEventArgs e)
        {
            // The ContainsValue check keeps Single from throwing for an untracked visual. Single
            // then scans the dictionary for the key owning this visual.
            if (_fixedObjectVisual3Ds.ContainsValue(sender as Visual3D))
            {
                FixedObject fixedObject = _fixedObjectVisual3Ds.Single(kv => kv.Value == sender).Key;
                Root.Instance.HighlightedObject = fixedObject;
                _toolTip.DataContext = fixedObject;
            }
        }

        private void fixedObjectVisual3D_MouseLeave(object sender, MouseEventArgs e)
        {
            // The highlight is cleared whichever object the pointer leaves, and the tooltip keeps
            // its last DataContext.
            Root.Instance.HighlightedObject = null;
        }
        #endregion

        #region Device Visual Callbacks
        private void Devices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                // Only devices with a visual are removed, since RemoveDeviceVisual3D indexes the
                // dictionary.
                foreach (Device device in e.OldItems.Cast<Device>())
                {
                    device.PropertyChanged -= device_PropertyChanged;
                    if (_deviceVisual3Ds.ContainsKey(device))
                    {
                        RemoveDeviceVisual3D(device);
                    }
                }
            }
            if (e.NewItems != null)
            {
                foreach (Device device in e.NewItems.Cast<Device>())
                {
                    device.PropertyChanged += device_PropertyChanged;
                    // AddOrRemoveDevice also requires a unit showing related data before it
                    // creates a visual.
                    if (device.IsEnabled)
                    {
                        AddOrRemoveDevice(device);
                    }
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // As with fixed objects, a Reset carries no item lists, so all current devices are
                // resubscribed and the scene rebuilt.
                foreach (Device device in Model.Devices)
                {
                    device.PropertyChanged += device_PropertyChanged;
                }
                UpdateDevices();
            }
        }

        private void device_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Device device = sender as Device;
            AddOrRemoveDevice(device);
        }

        private void AddOrRemoveDevice(Device device)
        {
            // A device is shown only when it is enabled, has a unit, and that unit shows related
            // data. For example, an enabled device whose unit has ShowRelatedData false gets no
            // visual, or loses the one it has.
            bool showVisual3D = device.IsEnabled && device.Unit != null && device.Unit.ShowRelatedData;

            if (showVisual3D && !_deviceVisual3Ds.ContainsKey(device))
            {
                AddDeviceVisual3D(device);
            }
            else if (!showVisual3D && _deviceVisual3Ds.ContainsKey(device))
            {
                RemoveDeviceVisual3D(device);
            }
        }

        private void UpdateDevices()
        {
            // This clears every child of DevicesRoot, then passes only enabled devices on to
            // AddOrRemoveDevice.
            DevicesRoot.Children.Clear();
            _deviceVisual3Ds.Clear();
            foreach (Device device in _serverRoot.MasterData.Devices)
            {
                if (device.IsEnabled)
                {
                    AddOrRemoveDevice(device);
                }
            }
        }

        private void AddDeviceVisual3D(Device device)
        {
            // create visual
            Visual3D visual3D = CreateDeviceVisual3D(device);

            // set transform
            UpdateDeviceVisual3DTransform(device, visual3D);

            // configure
            _deviceVisual3Ds.Add(device, visual3D);
            DevicesRoot.Children.Add(visual3D);
        }

        private void RemoveDeviceVisual3D(Device device)
        {
            Visual3D visual3D = _deviceVisual3Ds[device];
            _deviceVisual3Ds.Remove(device);
            DevicesRoot.Children.Remove(visual3D);
        }

        private Visual3D CreateDeviceVisual3D(Device device)
        {
            // get material
            var material = FindResource("DeviceMaterial") as System.Windows.Media.Media3D.Material;

            // build geometry
            Binding geometryBinding = new Binding("SpatialModel.Geometry")
            {
                Source = device,
                Converter = new GeometryToMeshGeometry3DConverter()
            };
            GeometryModel3D geometryModel3D = new GeometryModel3D()
            {
                Material = material,
                BackMaterial = material
            };
            BindingOperations.SetBinding(geometryModel3D, GeometryModel3D.GeometryProperty, geometryBinding);

            // build device
            ModelUIElement3D modelUIElement3D = new ModelUIElement3D()
            {
                Model = geometryModel3D
            };
            modelUIElement3D.MouseEnter += deviceVisual3D_MouseEnter;
            modelUIElement3D.MouseLeave += deviceVisual3D_MouseLeave;

            return modelUIElement3D;
        }

        private void UpdateDeviceVisual3DTransform(Device device, Visual3D visual3D)
        {
            // cannot track device without unit
            if (device.Unit == null) return;

            // cannot track unit without position in video srs
            if (!device.Unit.HasLocation(Model.Map.Srs)) return;
            // GetLocation is called only after HasLocation succeeds, and its Z is used as height.
            // The heading is negated and turned from degrees into radians, so 90 gives −π/2 and
            // the matrix maps the model's +X axis onto −Y; pitch and roll stay zero.
            SpatialLocation location = device.Unit.GetLocation(Model.Map.Srs);

            // set transform
            SetVisual3DTransform(visual3D, -device.Unit.Position.Value.Heading / 180 * Math.PI, 0, 0, location.X, location.Y, location.Z);
        }

        private void deviceVisual3D_MouseEnter(object sender, MouseEventArgs e)
        {
            if (_deviceVisual3Ds.ContainsValue(sender as Visual3D))
            {
                // The hovered device becomes both the application's highlighted object and the
                // tooltip's data.
                Device device = _deviceVisual3Ds.Single(kv => kv.Value == sender).Key;
                Root.Instance.HighlightedObject = device;
                _toolTip.DataContext = device;
            }
        }

        private void deviceVisual3D_MouseLeave(object sender, MouseEventArgs e)
        {
            Root.Instance.HighlightedObject = null;
        }
        #endregion

        #region Utils

        private void SetVisual3DTransform(Visual3D visual3D, double yaw, double pitch, double roll, double X, double Y, double Z)
        {
            // Positions are offset by the camera, so the origin is the look-at point at camera
            // height. For example, X 1050 with camera X 1000 gives an offset of 50.
            Matrix3D matrix = CalculateMatrix(yaw, pitch, roll, X - _cameraPosition.X, Y - _cameraPosition.Y, Z - _cameraPosition.Z);
            visual3D.Transform = new MatrixTransform3D(matrix);
        }

        // http://planning.cs.uiuc.edu/node102.html
        private Matrix3D CalculateMatrix(double yaw, double pitch, double roll, double X, double Y, double Z)
        {
            // Yaw feeds the cos2/sin2 pair, pitch feeds cos3/sin3, and roll feeds cos1/sin1.
            double cos2 = Math.Cos(yaw), sin2 = Math.Sin(yaw);
            double cos3 = Math.Cos(pitch), sin3 = Math.Sin(pitch);
            double cos1 = Math.Cos(roll), sin1 = Math.Sin(roll);

            // With all three angles zero every cosine is 1 and every sine 0, so the rotation block
            // is the identity and only the offset remains.
            double m00 = -sin2 * sin3 * sin1 + cos2 * cos1;
            double m01 = cos2 * sin3 * sin1 + sin2 * cos1;
            double m02 = -cos3 * sin1;
            double m10 = -sin2 * cos3;
            double m11 = cos2 * cos3;
            double m12 = sin3;
            double m20 = sin2 * sin3 * cos1 + cos2 * sin1;
            double m21 = -cos2 * sin3 * cos1 + sin2 * sin1;
            double m22 = cos3 * cos1;

            // WPF's Matrix3D transforms row vectors as [x y z 1] times the matrix, so the last row
            // holds the translation as OffsetX, OffsetY and OffsetZ.
            return new Matrix3D(
                m00, m01, m02, 0,
                m10, m11, m12, 0,
                m20, m21, m22, 0,
                X, Y, Z, 1);
        }
        #endregion
    }
}
