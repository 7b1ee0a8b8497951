/*
 * Builds a 3D mesh that traces each dozer's cutting edge over time: X and Y are easting and
 * northing, Z is the pose time scaled over the time-span service's range, and each vertex normal
 * records whether the edge lay above, within or below the elevation surface. Pose, surface and
 * unit-visibility changes start an idle-priority timer, so a burst of triggers causes one rebuild.
 * That rebuild copies the poses, builds on the thread pool and keeps the result only if no newer
 * rebuild began. The near clipping plane follows the replay time, and ViewLoaded and ViewUnloaded
 * must be paired to undo handlers and the reference-counter entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    public class MachinePoseCutFill3DViewModel : UnitsViewModel
    {
        private readonly Infrastructure.Root _model;
        private readonly ServerRoot _serverModel;
        private readonly IUnityContainer _container;
        private readonly IEventAggregator _eventAggregator;
        private readonly ITimeSpanService _timeSpanService;
        private IElevationService _elevationService;
        /// <summary>
        /// Idle priority with a zero interval means Start schedules one tick once the dispatcher is
        /// idle; the tick handler stops the timer, so several Start calls before then still yield a
        /// single rebuild.
        /// </summary>
        private readonly DispatcherTimer _updateMeshTimer = new DispatcherTimer(DispatcherPriority.ApplicationIdle) { Interval = TimeSpan.Zero };
        private Map _map = new Map();
        private MeshGeometry3D _mesh;
        /// <summary>
        /// Incremented at the start of each UpdateMesh; a finished build is applied only if the
        /// counter has not moved since, so an older build that completes late cannot overwrite a
        /// newer mesh.
        /// </summary>
        private int _meshVersion;
        private double _nearPlaneDistance;

        public MachinePoseCutFill3DViewModel(Infrastructure.Root model, ServerRoot serverModel, IUnityContainer container,
            IEventAggregator eventAggregator, ITimeSpanService timeSpanService)
            : base(model)
        {
            _model = model;
            _serverModel = serverModel;
            _container = container;
            _eventAggregator = eventAggregator;
            _timeSpanService = timeSpanService;
            _updateMeshTimer.Tick += _updateMeshTimer_Tick;
        }

        public Map Map
        {
            get
            {
                return _map;
            }
            set
            {
                if (value != _map)
                {
                    _map = value;
                    RaisePropertyChanged("Map");
                }
            }
        }

        public MeshGeometry3D Mesh
        {
            get
            {
                return _mesh;
            }
            set
            {
                if (value != _mesh)
                {
                    _mesh = value;
                    RaisePropertyChanged("Mesh");
                    RaisePropertyChanged("NumberOfTriangles");
                }
            }
        }

        public Point3D CameraPositon { get; } = new Point3D(0, 0, 1000.0);

        public int NumberOfTriangles
        {
            get { return (_mesh?.TriangleIndices.Count ?? 0) / 3; }
        }

        public double FarPlaneDistance
        {
            get { return 1000.0; }
        }

        public double NearPlaneDistance
        {
            get { return _nearPlaneDistance; }
            set
            {
                if (value != _nearPlaneDistance)
                {
                    _nearPlaneDistance = value;
                    RaisePropertyChanged("NearPlaneDistance");
                }
            }
        }

        public async void ViewLoaded(Map context)
        {
            ViewLoaded();
            Map = context;
            RegisterEventHandlers();
            UpdateCameraClippingPlanes();
            _serverModel.MachinePosesReferenceCounter.Increment(this);
            await UpdateMesh();
            _eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this, "Cut/fill view loaded", "Server module", IssueLevel.Information));
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
            UnregisterEventHandlers();
            _serverModel.MachinePosesReferenceCounter.Decrement(this);
        }

        protected override void OnUnitShowRelatedDataChanged(object sender, UnitChangedEventArgs e)
        {
            base.OnUnitShowRelatedDataChanged(sender, e);
            if (e.Unit.DeviceCategory == 5u)
            {
                _updateMeshTimer.Start();
            }
        }

        private void RegisterEventHandlers()
        {
            _model.TimeModeChanged += _model_TimeModeChanged;
            _model.ReplayTimeChanged += _model_ReplayTimeChanged;
            _serverModel.MachinePoses.CollectionChanged += MachinePoses_CollectionChanged;
            if (_elevationService != null)
            {
                _elevationService.SurfaceChanged += _elevationService_SurfaceChanged;
            }
        }

        private void UnregisterEventHandlers()
        {
            _model.TimeModeChanged -= _model_TimeModeChanged;
            _model.ReplayTimeChanged -= _model_ReplayTimeChanged;
            _serverModel.MachinePoses.CollectionChanged -= MachinePoses_CollectionChanged;
            if (_elevationService != null)
            {
                _elevationService.SurfaceChanged -= _elevationService_SurfaceChanged;
            }
        }

        private void _model_TimeModeChanged(object sender, EventArgs e)
        {
            if (_model.TimeMode == TimeMode.Present)
            {
                UpdateCameraClippingPlanes();
            }
        }

        private void _model_ReplayTimeChanged(object sender, EventArgs e)
        {
            UpdateCameraClippingPlanes();
        }

        private void UpdateCameraClippingPlanes()
        {
            // Live mode uses no near clipping. In replay the distance is the camera Z minus the
            // replay time's Z: with a 100 s span and replay 25 s in, Z is 250 and the near plane
            // lies 750 away.
            NearPlaneDistance = _model.TimeMode == TimeMode.Present ? 0.0 : CameraPositon.Z - ConvertTimeToZ(_model.UtcReplayTime);
        }

        private void MachinePoses_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            _updateMeshTimer.Start();
        }

        private async void _updateMeshTimer_Tick(object sender, EventArgs e)
        {
            _updateMeshTimer.Stop();
            await UpdateMesh();
        }

        private async Task UpdateMesh()
        {
            int version = ++_meshVersion;
            // Resolves the elevation service, and subscribes to it, on the calling thread before
            // the build, so CreateMesh on the thread pool normally finds it already cached.
            GetElevationService(out _);
            // ToList takes a snapshot, so the background build works on its own list, which it
            // also sorts, while the shared collection may keep changing.
            var poses = _serverModel.MachinePoses.ToList();
            MeshGeometry3D mesh = await Task.Run(() => CreateMesh(poses));
            if (version == _meshVersion)
            {
                Mesh = mesh;
            }
        }

        /// <summary>
        /// Poses are sorted by time so each device's consecutive usable poses become consecutive
        /// pairs of edge points; vertices maps a device id to the index of its last left point, and
        /// lastBodyPoses maps it to its last body pose.
        /// </summary>
        private MeshGeometry3D CreateMesh(List<MachinePose> poses)
        {
            var vertices = new Dictionary<int, int>();
            var lastBodyPoses = new Dictionary<int, Pose>();
            var mesh = new MeshGeometry3D();
            poses.Sort((p1, p2) => p1.UtcTimestamp.CompareTo(p2.UtcTimestamp));
            foreach (MachinePose p in poses)
            {
                if (PamsServerConstants.DozerDeviceTypes.Contains((PAMSDeviceType)p.Device.DeviceType.Type) && p.Device.Unit.ShowRelatedData && p.BodyPose != null)
                {
                    // Only poses with FixType 4 and no faults add geometry, yet the body pose is
                    // still recorded below for later direction checks.
                    if (p.FixType == 4 && p.Faults == 0)
                    {
                        // The implement pose is used only when the same device has an earlier body
                        // pose and IsMovingForward reports forward motion from it; otherwise, or
                        // when ImplementPose is null, the body pose is used.
                        Pose basePose = (lastBodyPoses.TryGetValue((int)p.Device.Id, out Pose lastBodyPose)
                            && valtaZo.PAMS.DataAccess.MachinePose.IsMovingForward(lastBodyPose, p.BodyPose.Value)) ? p.ImplementPose ?? p.BodyPose.Value : p.BodyPose.Value;
                        valtaZo.PAMS.DataAccess.MachinePose.CalcCuttingEdge(basePose, p.ImplementSize, out double leftNorthing, out double leftEasting, out double leftElevation,
                            out double rightNorthing, out double rightEasting, out double rightElevation);
                        int startIndex = mesh.Positions.Count;
                        double z = ConvertTimeToZ(p.UtcTimestamp);
                        AddPoint(leftEasting, leftNorthing, leftElevation, z, mesh);
                        AddPoint(rightEasting, rightNorthing, rightElevation, z, mesh);
                        // With an earlier pair for this device, the previous and current points
                        // form a quad split into two triangles; a previous pair at 10 and 11 and a
                        // new pair at 20 and 21 gives triangles (10, 11, 21) and (21, 20, 10).
                        if (vertices.TryGetValue((int)p.Device.Id, out int v11))
                        {
                            int v10 = v11 + 1;
                            int v01 = startIndex + 1;
                            int v00 = startIndex;
                            // 20.0 is the longest the second edge of each triangle may be; a
                            // larger jump between consecutive poses leaves that triangle out,
                            // which breaks the strip.
                            AddTriangle(v11, v10, v01, 20.0, mesh);
                            AddTriangle(v01, v00, v11, 20.0, mesh);
                        }
                        vertices[(int)p.Device.Id] = startIndex;
                    }
                    lastBodyPoses[(int)p.Device.Id] = p.BodyPose.Value;
                }
            }

            // Freezing lets the mesh built on the thread pool be handed to the UI thread through
            // the Mesh property.
            mesh.Freeze();
            return mesh;
        }

        /// <summary>
        /// Maps a time linearly onto 0 to CameraPositon.Z: with start S, end S + 100 s and
        /// timestamp S + 25 s the result is 250. A missing start yields 0, a missing end maps a
        /// timestamp after the start to 1000, a non-positive span gives 0, and times outside the
        /// range are not clamped.
        /// </summary>
        private double ConvertTimeToZ(DateTime timestamp)
        {
            DateTime startTime = _timeSpanService.TryGetUtcStartTime() ?? timestamp;
            double totalDuration = ((_timeSpanService.TryGetUtcEndTime() ?? timestamp) - startTime).TotalSeconds;
            if (totalDuration > 0.0)
            {
                double duration = (timestamp - startTime).TotalSeconds;
                return CameraPositon.Z * duration / totalDuration;
            }
            return 0.0;
        }

        private void AddPoint(double easting, double northing, double elevation, double z, MeshGeometry3D mesh)
        {
            mesh.Positions.Add(new Point3D(easting, northing, z));
            if (GetElevationService(out IElevationService elevationService)
                && elevationService.CalculateElevation(easting, northing, _model.ActiveSite.Srs, out double surfaceElevation))
            {
                // Positive delta means the edge is above the surface. Within half of OnGradeRange
                // either way the normal Z is 0.5, below it 0.01 and above it 1.0. X is chosen so
                // the vector has unit length, for example 0.5 gives (0.866, 0, 0.5). Each call
                // adds one normal, so Normals stays index-aligned with Positions.
                double delta = elevation - surfaceElevation;
                double normalZ = 0.5;
                if (delta < -Properties.Settings.Default.OnGradeRange / 2)
                {
                    normalZ = 0.01;
                }
                else if (delta > Properties.Settings.Default.OnGradeRange / 2)
                {
                    normalZ = 1.0;
                }
                var v = new Vector3D(Math.Sqrt(1.0 - normalZ * normalZ), 0.0, normalZ);
                mesh.Normals.Add(v);
            }
            else
            {
                mesh.Normals.Add(new Vector3D(0.0, 0.0, -1.0));
            }
        }

        /// <summary>
        /// Resolves the service lazily from the container and caches it. It subscribes to
        /// SurfaceChanged here because RegisterEventHandlers skips that while the service is still
        /// null. Returns whether a service is available.
        /// </summary>
        private bool GetElevationService(out IElevationService elevationService)
        {
            if (_elevationService == null && _container.IsRegistered<IElevationService>())
            {
                _elevationService = _container.Resolve<IElevationService>();
                if (_elevationService != null)
                {
                    _elevationService.SurfaceChanged += _elevationService_SurfaceChanged;
                }
            }
            elevationService = _elevationService;
            return elevationService != null;
        }

        private void _elevationService_SurfaceChanged(object sender, EventArgs e)
        {
            _updateMeshTimer.Start();
        }

        /// <summary>
        /// Adds the triangle only when p2 to p3 is shorter than maxHeight, measured in scene
        /// coordinates so the time Z counts too. The sign of the Z component of (p2 − p1) × (p3 −
        /// p2) picks the index order so kept triangles wind counterclockwise seen from +Z. For
        /// example, p1 (0,0), p2 (1,0), p3 (1,1) gives +1 and keeps the order; zero or negative
        /// reverses it.
        /// </summary>
        private static void AddTriangle(int v1, int v2, int v3, double maxHeight, MeshGeometry3D mesh)
        {
            Point3D p1 = mesh.Positions[v1];
            Point3D p2 = mesh.Positions[v2];
            Point3D p3 = mesh.Positions[v3];
            if ((p3 - p2).Length < maxHeight)
            {
                double height = Vector3D.CrossProduct(p2 - p1, p3 - p2).Z;
                if (height > 0.0)
                {
                    mesh.TriangleIndices.Add(v1);
                    mesh.TriangleIndices.Add(v2);
                    mesh.TriangleIndices.Add(v3);
                }
                else
                {
                    mesh.TriangleIndices.Add(v3);
                    mesh.TriangleIndices.Add(v2);
                    mesh.TriangleIndices.Add(v1);
                }
            }
        }
    }
}
