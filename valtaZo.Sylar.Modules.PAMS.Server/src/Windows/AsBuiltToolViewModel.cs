/*
 * Exports recorded machine poses for devices whose unit is selected, within StartTime to EndTime.
 * The output is a PT3 point file, an LN3 linework file or a TN3 surface. Each export command loads
 * from the server, builds its data and then opens a save dialog. Load and save failures are raised
 * through the Error event, not thrown. The point and TIN exports pass through
 * CreateAndFilterPoints, which keeps only good poses and turns each one into its two cutting-edge
 * ends. Linework instead uses the implement position of every pose, grouped per device.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using valtaZo.AsBuiltNet;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Win32;
using PelleTor;

namespace valtaZo.Sylar.Modules.PAMS.Server.Windows
{
	using MachinePose = valtaZo.PAMS.DataAccess.MachinePose;

	public class AsBuiltToolViewModel : NotificationObject
	{
		private readonly Root _root;
		private DateTime? _startTime;
		private DateTime? _endTime;
		private readonly ITimeSpanService _timeSpanService;

		/// <summary>
		/// When true, CreateAndFilterPoints removes earlier points that lie inside the strip a
		/// machine's cutting edge swept between its previous pose and its current one, so only the
		/// latest pass over an area remains.
		/// </summary>
		public bool FilterPointsCoveredByNewerCuts { get; set; } = true;

		public ServerRoot ServerRoot { get; }

		public DelegateCommand SetStartTimeCommand { get; }
		public DelegateCommand SetEndTimeCommand { get; }

		public DelegateCommand ExportPointsCommand { get; }
		public DelegateCommand ExportLinesCommand { get; }
		public DelegateCommand ExportTinCommand { get; }

		public DateTime? StartTime
		{
			get { return _startTime; }
			set
			{
				if (_startTime != value)
				{
					_startTime = value;
					RaisePropertyChanged(nameof(StartTime));
				}
			}
		}

		public DateTime? EndTime
		{
			get { return _endTime; }
			set
			{
				if (_endTime != value)
				{
					_endTime = value;
					RaisePropertyChanged(nameof(EndTime));
				}
			}
		}

		public AsBuiltToolViewModel(Root root, ServerRoot serverRoot, ITimeSpanService timeSpanService)
		{
			_root = root;
			ServerRoot = serverRoot;
			_timeSpanService = timeSpanService;

			SetStartTimeCommand = new DelegateCommand(SetStartTime);
			SetEndTimeCommand = new DelegateCommand(SetEndTime);
			ExportPointsCommand = new DelegateCommand(ExecuteExportPoints);
			ExportLinesCommand = new DelegateCommand(ExecuteExportLines);
			ExportTinCommand = new DelegateCommand(ExecuteExportTin);
		}

		public event EventHandler<string> Error;

		/// <summary>
		/// Called by the window once it has loaded. Seeds the time window from the shared time span
		/// service, and either end may stay null.
		/// </summary>
		public void ViewLoaded()
		{
			StartTime = _timeSpanService.TryGetUtcStartTime();
			EndTime = _timeSpanService.TryGetUtcEndTime();
		}

		public void SetStartTime()
		{
			StartTime = Root.UtcNow;
		}

		public void SetEndTime()
		{
			EndTime = Root.UtcNow;
		}

		public void ExecuteExportPoints()
		{
			var poses = LoadPoses();
			var points = CreateAndFilterPoints(poses);

			SavePoints(points);
		}

		public void ExecuteExportLines()
		{
			var devicePoses = LoadDevicePoses();

			SaveLines(devicePoses);
		}

		/// <summary>
		/// The triangles come from the filtered edge points, so FilterPointsCoveredByNewerCuts also
		/// shapes the surface.
		/// </summary>
		public void ExecuteExportTin()
		{
			if (!_root.ActiveSite.HasBoundingBox)
			{
				Error?.Invoke(this, "The active site has no bounding box.");
				return;
			}

			var poses = LoadPoses();
			var points = CreateAndFilterPoints(poses);
			var asbuilt = CreateAsBuilt(points);

			SaveTin(asbuilt);
		}

		/// <summary>
		/// Keeps the poses grouped by device, in the order the server returns them. If the server
		/// call fails for any device, Error is raised and the devices loaded so far are still
		/// returned, so the export goes on with a partial or empty result.
		/// </summary>
		private Dictionary<Device, List<MachinePose>> LoadDevicePoses()
		{
			var result = new Dictionary<Device, List<MachinePose>>();

			try
			{
				var ds = new DataService();
				// A null device gives null, which counts as not selected.
				var selectedDevices = ServerRoot.MasterData.Devices.Where(d => d?.Unit.IsSelected ?? false);
				foreach (var device in selectedDevices)
				{
					// A null start or end time is passed to the server as null.
					result.Add(device, ds.GetMachinePoseHistory(ServerRoot.SessionToken, (int)device.Id, _startTime, _endTime).ToList());
				}
			}
			catch (Exception ex)
			{
				Error?.Invoke(this, "Failed to get data from the server: " + ex.Message);
			}

			return result;
		}

		/// <summary>
		/// Collects the poses of all selected devices into one flat list. Failure is handled as in
		/// LoadDevicePoses.
		/// </summary>
		private IEnumerable<MachinePose> LoadPoses()
		{
			var result = new List<MachinePose>();

			try
			{
				var ds = new DataService();
				var selectedDevices = ServerRoot.MasterData.Devices.Where(d => d?.Unit.IsSelected ?? false);
				foreach (var device in selectedDevices)
				{
					var poses = ds.GetMachinePoseHistory(ServerRoot.SessionToken, (int)device.Id, _startTime, _endTime);
					result.AddRange(poses);
				}
			}
			catch (Exception ex)
			{
				Error?.Invoke(this, "Failed to get data from the server: " + ex.Message);
			}

			return result;
		}

		private IEnumerable<Point> CreateAndFilterPoints(IEnumerable<MachinePose> pp)
		{
			var sortedPoses = new List<MachinePose>(pp);
			// Sorting all devices' poses together by UTC time pairs each pose with the previous
			// pose of its own device. It also ensures that newer cuts remove older points, and
			// never the other way round.
			sortedPoses.Sort((p1, p2) => p1.UtcTimestamp.CompareTo(p2.UtcTimestamp));

			var points = new List<Point>();
			// Maps a device id to the (left, right) edge points of that device's last accepted
			// pose.
			var machinePoints = new Dictionary<int, Tuple<Point, Point>>();

			foreach (var p in sortedPoses)
			{
				// The checks run in this order, and the first one that fails logs a warning and
				// skips the pose. The fix type must equal 4, faults must be null or zero, and a
				// body pose is required. When the site has a bounding box, the body's east/north
				// position must also lie inside it.
				if ((int?)p.FixType != 4)
				{
					Trace.TraceWarning($"Skipping point with fix type {p.FixType}");
				}
				else if ((int?)p.Faults > 0)
				{
					Trace.TraceWarning($"Skipping point with faults {p.Faults}");
				}
				else if (!p.BodyPose.HasValue)
				{
					Trace.TraceWarning($"Skipping point with non body pose");
				}
				else if ((_root.ActiveSite.HasBoundingBox) && !_root.ActiveSite.BoundingBox.Contains(p.BodyPose.Value.East, p.BodyPose.Value.North))
				{
					Trace.TraceWarning($"Skipping pose outside site bounding box. Id={p.Id} DeviceId={p.DeviceId} Current points={points.Count}");
				}
				else
				{
					double leftEast, leftNorth, leftElevation, rightEast, rightNorth, rightElevation;
					// Computes the left and right ends of the implement's cutting edge from the
					// body pose and the implement size.
					MachinePose.CalcCuttingEdge(p.BodyPose.Value, p.ImplementSize, out leftEast, out leftNorth, out leftElevation,
						out rightEast, out rightNorth, out rightElevation);

					var ll = new Point(leftEast, leftNorth, leftElevation, p);
					var lr = new Point(rightEast, rightNorth, rightElevation, p);

					if (FilterPointsCoveredByNewerCuts)
					{
						Tuple<Point, Point> last;
						if (machinePoints.TryGetValue(p.DeviceId, out last))
						{
							// The ring old-left, old-right, new-right, new-left outlines the strip
							// swept since the device's previous pose. Every listed point inside
							// it, from any machine, is removed except the two previous edge
							// points. The new points are not in the list yet, so they stay.
							var p4 = new[] { last.Item1, last.Item2, lr, ll };
							points.RemoveAll(pt => pt != last.Item1 && pt != last.Item2 && Contains(p4, pt));
						}
					}

					points.Add(lr);
					points.Add(ll);

					// Replaces the device's last edge, so this device's next pose sweeps from
					// here.
					machinePoints[p.DeviceId] = new Tuple<Point, Point>(ll, lr);
				}
			}

			return points;
		}

		/// <summary>
		/// The AsBuilt area is built from the corners of the active site's bounding box. Every
		/// filtered point is then added to it for triangulation.
		/// </summary>
		private AsBuilt CreateAsBuilt(IEnumerable<Point> points)
		{
			var bb = _root.ActiveSite.BoundingBox;

			var asbuilt = new AsBuilt(bb.UpperLeft.X, bb.LowerRight.Y, bb.LowerRight.X, bb.UpperLeft.Y);

			foreach (var point in points)
			{
				asbuilt.AddPoint(point.X, point.Y, point.Z);
			}

			return asbuilt;
		}

		private AsBuilt CreateAsBuilt(IEnumerable<MachinePose> pp)
		{
			var bb = _root.ActiveSite.BoundingBox;

			var asbuilt = new AsBuilt(bb.UpperLeft.X, bb.LowerRight.Y, bb.LowerRight.X, bb.UpperLeft.Y);

			var sortedPoses = new List<MachinePose>(pp);
			sortedPoses.Sort((p1, p2) => p1.UtcTimestamp.CompareTo(p2.UtcTimestamp));

			var machinePoints = new Dictionary<int, Tuple<Point, Point>>();

			foreach (var p in sortedPoses)
			{
				if ((int?)p.FixType != 4)
				{
					Trace.TraceWarning($"Skipping point with fix type {p.FixType}");
				}
				else if ((int?)p.Faults > 0)
				{
					Trace.TraceWarning($"Skipping point with faults {p.Faults}");
				}
				else if (!p.BodyPose.HasValue)
				{
					Trace.TraceWarning($"Skipping point with non body pose");
				}
				else if ((_root.ActiveSite.HasBoundingBox) && !_root.ActiveSite.BoundingBox.Contains(p.BodyPose.Value.East, p.BodyPose.Value.North))
				{
					Trace.TraceWarning($"Skipping pose outside site bounding box. Id={p.Id} DeviceId={p.DeviceId} Current points={asbuilt.NumberOfPoints}");
				}
				else
				{
					double leftEast, leftNorth, leftElevation, rightEast, rightNorth, rightElevation;
					MachinePose.CalcCuttingEdge(p.BodyPose.Value, p.ImplementSize, out leftEast, out leftNorth, out leftElevation,
						out rightEast, out rightNorth, out rightElevation);

					var ll = new Point(leftEast, leftNorth, leftElevation, p);
					var lr = new Point(rightEast, rightNorth, rightElevation, p);

					Tuple<Point, Point> last;
					if (machinePoints.TryGetValue(p.DeviceId, out last))
					{
						asbuilt.AddCut(
							last.Item1.X, last.Item1.Y, last.Item1.Z,
							last.Item2.X, last.Item2.Y, last.Item2.Z,
							ll.X, ll.Y, ll.Z,
							lr.X, lr.Y, lr.Z
							);
					}

					machinePoints[p.DeviceId] = new Tuple<Point, Point>(ll, lr);
				}
			}

			return asbuilt;
		}

		// In-polygon test (not efficient, but this is just a backup test)
		private static bool Contains(Point[] polygon, Point p)
		{
			// Winding-number test. An edge that crosses upward with p to its left adds one, and an
			// edge that crosses downward with p to its right subtracts one; a nonzero total means
			// p is inside. For the square (0,0),(1,0),(1,1),(0,1) and p=(0.5,0.5), only the edge
			// from (1,0) to (1,1) counts, with IsLeft 0.5, so wn is 1 and p is inside.
			int n = polygon.Length;
			int wn = 0;

			for (int i = 0; i < n; i++)
			{
				// The last vertex wraps back to the first, which closes the polygon.
				var ii = i == n - 1 ? 0 : i + 1;

				if (polygon[i].Y <= p.Y)
				{
					if (polygon[ii].Y > p.Y && IsLeft(polygon[i], polygon[ii], p) > 0)
					{
						wn += 1;
					}
				}
				else
				{
					if (polygon[ii].Y <= p.Y && IsLeft(polygon[i], polygon[ii], p) < 0)
					{
						wn -= 1;
					}
				}
			}

			return wn != 0;
		}

		/// <summary>
		/// Returns twice the signed area of the triangle v1, v2, p. The result is positive when p
		/// lies left of the line from v1 to v2, negative when it lies right, and zero when p is on
		/// the line. For v1=(0,0), v2=(1,0), p=(0,1) it gives 1.
		/// </summary>
		private static double IsLeft(Point v1, Point v2, Point p)
		{
			return (v2.X - v1.X) * (p.Y - v1.Y) - (p.X - v1.X) * (v2.Y - v1.Y);
		}

		/// <summary>
		/// Writes each point under a layer named after its device. A device's layer is created when
		/// that device's first point is reached.
		/// </summary>
		private void SavePoints(IEnumerable<Point> points)
		{
			var dialog = new SaveFileDialog
			{
				DefaultExt = ".pt3",
				Filter = "3DMC point file (*.pt3)|*.pt3|All files (*.*)|*.*"
			};

			if (dialog.ShowDialog().GetValueOrDefault())
			{
				WritePoints(dialog.FileName, points);
			}
		}

		private void WritePoints(string filename, IEnumerable<Point> points)
		{
				try
				{
					var pts = new Points();

					// Maps a device id to its layer index. p numbers the points 0, 1, 2 and so on
					// in list order, while each point's name is the pose id, so the left and right
					// points of one pose share a name.
					var map = new Dictionary<long, int>();
					int p = 0;

					foreach (var pt in points)
					{
						int layer;
						if (!map.TryGetValue(pt.Pose.DeviceId, out layer))
						{
							var device = ServerRoot.MasterData.Devices.GetOrNewEntity(pt.Pose.DeviceId);
							layer = pts.AddLayer(device.Name);
							map.Add(pt.Pose.DeviceId, layer);
						}
						pts.AddPoint(layer, p++, $"{pt.Pose.Id}", pt.X, pt.Y, pt.Z);
					}

					pts.WritePT3(filename);
				}
				catch (Exception ex)
				{
					Error?.Invoke(this, "Failed to save file: " + ex.Message);
				}
		}

		/// <summary>
		/// Writes one layer and one polyline per device. The vertices are the implement positions
		/// of the poses, in server order, and poses without an implement pose are skipped. A device
		/// with no poses still gets an empty layer and polyline.
		/// </summary>
		private void SaveLines(Dictionary<Device, List<MachinePose>> devicePoses)
		{
			var dialog = new SaveFileDialog
			{
				DefaultExt = ".ln3",
				Filter = "3DMC linework file (*.ln3)|*.ln3|All files (*.*)|*.*"
			};

			if (dialog.ShowDialog().GetValueOrDefault())
			{
				var filename = dialog.FileName;

				try
				{
					var ln = new Linework();

					foreach (var device in devicePoses.Keys)
					{
						int layer = ln.AddLayer(device.Name);
						int line = ln.AddPolyline(layer);

						foreach (var p in devicePoses[device])
						{
							if (p.ImplementPose.HasValue)
							{
								ln.AddPolylineVertex(layer, line,
									p.ImplementPose.Value.East, p.ImplementPose.Value.North, p.ImplementPose.Value.Elevation);
							}
						}
					}

					ln.WriteLN3(filename);
				}
				catch (Exception ex)
				{
					Error?.Invoke(this, "Failed to save file: " + ex.Message);
				}
			}
		}

		private void SavePoints(AsBuilt asbuilt)
		{
			var dialog = new SaveFileDialog
			{
				DefaultExt = ".pt3",
				Filter = "3DMC point file (*.pt3)|*.pt3|All files (*.*)|*.*"
			};

			if (dialog.ShowDialog().GetValueOrDefault())
			{
				var filename = dialog.FileName;

				try
				{
					var points = new Points();

					Int32 layer = 0;

					for (int i = 0; i < asbuilt.NumberOfPoints; ++i)
					{
						double x, y, z;
						bool ne;
						asbuilt.GetPoint(i, out x, out y, out z, out ne);

						points.AddPoint(layer, i, $"{i}", x, y, z);
					}

					points.WritePT3(filename);
				}
				catch (Exception ex)
				{
					Error?.Invoke(this, "Failed to save file: " + ex.Message);
				}
			}
		}

		private void SaveTin(AsBuilt asbuilt)
		{
			var dialog = new SaveFileDialog
			{
				DefaultExt = ".tn3",
				Filter = "3DMC TIN file (*.tn3)|*.tn3|All files (*.*)|*.*"
			};

			if (dialog.ShowDialog().GetValueOrDefault())
			{
				WriteTin(dialog.FileName, asbuilt);
			}
		}

		private void WriteTin(string filename, AsBuilt asbuilt)
		{
			// Flattens the AsBuilt points into x, y, z triples, so point i occupies indices 3i to
			// 3i+2.
			var vertices = Enumerable.Range(0, asbuilt.NumberOfPoints).Select(i =>
			{
				double x, y, z;
				bool ne;
				asbuilt.GetPoint(i, out x, out y, out z, out ne);
				return new[] { x, y, z };
			}).SelectMany(i => i).ToArray();

			// A triangle is dropped when GetTriangle's flag is set or when d is not below
			// maxEdgeLength. For example, a d of 12.5, or NaN, fails the test and is left out.
			// Each kept triangle contributes three vertex indices to the flat array.
			var maxEdgeLength = 10.0;
			var triangles = Enumerable.Range(0, asbuilt.NumberOfTriangles).Select(i =>
			{
				int i1, i2, i3;
				double d;
				bool ne;
				asbuilt.GetTriangle(i, out i1, out i2, out i3, out d, out ne);
				return (ne || !(d < maxEdgeLength)) ? new int[0] : new[] { i1, i2, i3 };
			}).SelectMany(i => i).ToArray();

			// The surface is written without any break lines.
			var breakLines = new int[] { };

			try
			{
				var tin = new Tin();

				tin.SetTinData("iControl", vertices, triangles, breakLines);

				tin.WriteTN3(filename);
			}
			catch (Exception ex)
			{
				Error?.Invoke(this, "Failed to save file: " + ex.Message);
			}
		}
	}
}
