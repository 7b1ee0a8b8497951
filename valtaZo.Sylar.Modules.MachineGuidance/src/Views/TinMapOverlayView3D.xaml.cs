/*
 * Renders the view model's design TINs as 3D meshes over the map, with an orthographic camera that
 * follows the map's view. On load, it hands the region's map to the view model and then listens to
 * the TIN collection, to each TIN's ShowOnMap flag, and to the map's view state. Unloading removes
 * every subscription and drops all meshes. Each TIN's mesh is built once and cached. Collection or
 * visibility changes only rebuild the list of shown models, not the geometry.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.MachineGuidance.Views
{
    /// <summary>
    /// Draws the visible design TIN surfaces as shaded meshes under an orthographic camera that follows the map view.
    /// </summary>
    public partial class TinMapOverlayView3D : UserControl
    {
        /// <summary>
        /// Holds one mesh for each TIN seen in the collection, shown or not. Having a key here also
        /// means this view is subscribed to that TIN's PropertyChanged.
        /// </summary>
        private readonly Dictionary<Tin, GeometryModel3D> _models = new Dictionary<Tin, GeometryModel3D>();

        public TinMapOverlayView3D()
        {
            InitializeComponent();
            Loaded += View_Loaded;
            Unloaded += View_Unloaded;
            SizeChanged += (s, e) => UpdateCamera();
        }

        [Dependency]
        public TinMapOverlay3DViewModel Model
        {
            get { return DataContext as TinMapOverlay3DViewModel; }
            set { DataContext = value; }
        }

        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs before the subscriptions below, which use the view model's Tins and Map.
            Model.ViewLoaded(RegionContext.GetObservableContext(this).Value as Map);
            Model.Tins.CollectionChanged += Tins_CollectionChanged;
            Model.Map.ViewState.PropertyChanged += ViewState_PropertyChanged;
            UpdateSurfaces();
            UpdateCamera();
        }

        private void View_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.Tins.CollectionChanged -= Tins_CollectionChanged;
            Model.Map.ViewState.PropertyChanged -= ViewState_PropertyChanged;
            foreach (var tin in _models.Keys)
                tin.PropertyChanged -= Tin_PropertyChanged;
            _models.Clear();
            _surfaces.Children.Clear();
            Model.ViewUnloaded();
        }

        private void Tins_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateSurfaces();
        }

        private void Tin_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Tin.ShowOnMap))
                UpdateSurfaces();
        }

        private void ViewState_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateCamera();
        }

        private void UpdateSurfaces()
        {
            // TINs that have left the collection are unsubscribed and dropped first. ToList copies
            // the keys because the dictionary is changed inside the loop.
            foreach (var tin in _models.Keys.Except(Model.Tins).ToList())
            {
                tin.PropertyChanged -= Tin_PropertyChanged;
                _models.Remove(tin);
            }
            // The scene is refilled in collection order with TINs whose ShowOnMap is set; hidden
            // TINs keep their cached mesh.
            _surfaces.Children.Clear();
            foreach (var tin in Model.Tins)
            {
                if (!_models.TryGetValue(tin, out var model))
                {
                    _models.Add(tin, model = CreateModel(tin));
                    tin.PropertyChanged += Tin_PropertyChanged;
                }
                if (tin.ShowOnMap)
                    _surfaces.Children.Add(model);
            }
        }

        // Positions are kept relative to the first point so that the mesh keeps its precision in float.
        private GeometryModel3D CreateModel(Tin tin)
        {
            var mesh = new MeshGeometry3D();
            var origin = new Point3D();
            for (var i = 0; i < tin.Data.NumberOfPoints; i++)
            {
                tin.Data.GetNthPoint(i, out var x, out var y, out var z);
                var p = tin.DesignFile.ConvertToSrs(x, y, z, Model.Map.Srs);
                // Example: a first point at (500000, 6000000, 100) becomes (0, 0, 0), and a point
                // at (500010, 6000005, 102) becomes (10, 5, 2). The translate transform below adds
                // the origin back.
                if (i == 0)
                    origin = p;
                mesh.Positions.Add(new Point3D(p.X - origin.X, p.Y - origin.Y, p.Z - origin.Z));
            }
            for (var i = 0; i < tin.Data.NumberOfTriangles; i++)
            {
                tin.Data.GetNthTriangle(i, out var a, out var b, out var c);
                mesh.TriangleIndices.Add(a);
                mesh.TriangleIndices.Add(b);
                mesh.TriangleIndices.Add(c);
            }
            mesh.Freeze();
            var material = new DiffuseMaterial(new SolidColorBrush(tin.Color));
            material.Freeze();
            return new GeometryModel3D(mesh, material) { BackMaterial = material, Transform = new TranslateTransform3D(origin.X, origin.Y, origin.Z) };
        }

        private void UpdateCamera()
        {
            var map = Model?.Map;
            // Does nothing until the view model, its map and a layout width exist; SizeChanged
            // calls this again once the width is known.
            if (map == null || ActualWidth <= 0)
                return;
            var lookAt = map.ViewState.LookAt;
            // Shifting every surface by the map's look-at point puts that point at the scene
            // origin.
            _surfaces.Transform = new TranslateTransform3D(-lookAt.X, -lookAt.Y, 0);
            // Example: a yaw of 90 degrees gives π/2, so the up direction is (1, 0, 0).
            var yaw = map.Yaw / 180 * Math.PI;
            _camera.UpDirection = new Vector3D(Math.Sin(yaw), Math.Cos(yaw), 0);
            // The width is in scene units, pixels times ground resolution: 800 pixels at 0.5 per
            // pixel show 400 units across.
            _camera.Width = ActualWidth * map.GetGroundResolution();
        }
    }
}
