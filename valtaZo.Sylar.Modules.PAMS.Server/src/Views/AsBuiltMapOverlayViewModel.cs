/*
 * Builds the as-built terrain mesh from the server's machine poses and exposes it as observable
 * points and triangles for the overlay view. Each change to MachinePoses starts a zero-interval
 * DispatcherTimer at ApplicationIdle priority. The tick stops the timer and rebuilds, so a burst
 * of changes leads to a single rebuild once the dispatcher is idle. A rebuild sorts the poses by
 * time, filters them, turns each into a cutting-edge pair and passes consecutive pairs of one
 * device to AsBuilt as cuts. ViewLoaded must precede ViewUnloaded, because both use the stored map
 * for handlers and they bracket the reference count on the poses.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.AsBuiltNet;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	/// <summary>
	/// Holds one end of a cutting edge together with the pose that produced it.
	/// </summary>
	internal class PointPose
	{
		public PointPose(double x, double y, double z, MachinePose pose)
		{
			X = x;
			Y = y;
			Z = z;
			Pose = pose;
		}

		public double X;
		public double Y;
		public double Z;
		private MachinePose Pose;
	}

	/// <summary>
	/// This class represents a triangle in the as-built terrain mesh.  It used by AsBuiltMapOverlayView for display.
	/// </summary>
	public class Triangle: SelectableBase
	{
		public Triangle( Point p1, Point p2, Point p3, double maxEdgeLength, bool removed )
		{
			P1= p1;
			P2= p2;
			P3= p3;
			MaxEdgeLength= maxEdgeLength;
			Removed= removed;
		}

		public Point P1 { get; }
		public Point P2 { get; }
		public Point P3 { get; }
		public double MaxEdgeLength { get; }

		/// <summary>
		/// PropertyChanged is raised only when the value actually differs.
		/// </summary>
		public bool Removed
		{
			get { return _removed; }
			set
			{
				if( value!=_removed )
				{
					_removed= value;
					RaisePropertyChanged("Removed");
				}
			}
		}

		private bool _removed;
	}

	public class AsBuiltMapOverlayViewModel: NotificationObject
	{
		public AsBuiltMapOverlayViewModel( Root model, ServerRoot serverModel )
		{
			_model= model;
			_serverModel= serverModel;

			_updateMeshTimer.Tick+= _updateMeshTimer_Tick;
		}

		public ObservableCollection<Point> Points { get; } = new ObservableCollection<Point>();

		public ObservableCollection<Triangle> Triangles { get; } = new ObservableCollection<Triangle>();

		public Map Map
		{
			get { return _map; }
			set
			{
				if( value!=_map )
				{
					_map= value;
					RaisePropertyChanged("Map");
				}
			}
		}

		public Rect ViewBox
		{
			get { return _viewBox; }
			private set
			{
				if( value!=_viewBox )
				{
					_viewBox= value;
					RaisePropertyChanged("ViewBox");
				}
			}
		}

		public void ViewLoaded( Map context )
		{
			_map= context;
			RegisterEventHandlers();

			// The view model itself is the key here, and Decrement in ViewUnloaded releases that
			// same key.
			_serverModel.MachinePosesReferenceCounter.Increment(this);
			UpdateViewBox();
		}

		public void ViewUnloaded()
		{
			UnregisterEventHandlers();
			_serverModel.MachinePosesReferenceCounter.Decrement(this);
		}

		private void RegisterEventHandlers()
		{
			_map.ViewState.PropertyChanged+= ViewState_PropertyChanged;
			_serverModel.MachinePoses.CollectionChanged+= MachinePoses_CollectionChanged;
		}

		private void UnregisterEventHandlers()
		{
			_map.ViewState.PropertyChanged-= ViewState_PropertyChanged;
			_serverModel.MachinePoses.CollectionChanged-= MachinePoses_CollectionChanged;
		}

		private void ViewState_PropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			UpdateViewBox();
		}

		private void UpdateViewBox()
		{
			BoundingBox box= _map.GetBoundingBox();
			// The upper-left corner is copied with its Y negated and the size kept; for example,
			// upper-left (100, 500) with size 40 by 30 gives Rect(100, -500, 40, 30).
			ViewBox= new Rect(box.UpperLeft.X, -box.UpperLeft.Y, box.Width, box.Height);
		}

		private void MachinePoses_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
		{
			// Calling Start on a running timer leaves it running, so several changes before the
			// next idle tick lead to one rebuild.
			_updateMeshTimer.Start();
		}

		private void _updateMeshTimer_Tick( object sender, EventArgs e )
		{
			_updateMeshTimer.Stop();
			UpdateAsBuilt();
		}

		private void UpdateAsBuilt()
		{
			// Once an earlier build has left more than 10000 triangles, rebuilding stops.
			if(Triangles.Count > 10000)
            {
				return;
            }
			Stopwatch stopwatch= new Stopwatch();
			stopwatch.Start();

			// Calculate as built
			BoundingBox box= _model.ActiveSite.BoundingBox;
			// AsBuilt is given the site box as left X, lower Y, right X and upper Y.
			AsBuilt asBuilt= new AsBuilt(box.UpperLeft.X, box.LowerRight.Y, box.LowerRight.X, box.UpperLeft.Y);

			var points = _serverModel.MachinePoses.ToList();

			// Sorting by UtcTimestamp puts each device's poses in time order, which matters
			// because every cut joins a pose to the previous one kept for the same device.
			points.Sort((MachinePose p1, MachinePose p2) =>
			{
				return p1.UtcTimestamp.CompareTo(p2.UtcTimestamp);
			});

			// Keyed by device id, this holds the left and right edge ends of the last pose
			// accepted for each device.
			var lastPointByDeviceId = new System.Collections.Generic.Dictionary<int, Tuple<PointPose, PointPose>>();

			foreach( MachinePose point in points )
			{
				// A pose is skipped when its FixType is not 4, when it has faults, or when it has
				// no body pose.
				if(point.FixType != 4)
				{
					Trace.TraceWarning($"Skipping point with fix type {point.FixType}");
					continue;
				}
				if(point.Faults > 0)
				{
					Trace.TraceWarning($"Skipping point with faults {point.Faults}");
					continue;
				}
				if(point.BodyPose == null)
				{
					Trace.TraceWarning("Skipping point with non body pose");
					continue;
				}
				// The site box test applies only when the site has a bounding box; otherwise poses
				// at any position pass.
				if(_model.ActiveSite.HasBoundingBox)
				{
					if(!_model.ActiveSite.BoundingBox.Contains(point.BodyPose.Value.East, point.BodyPose.Value.North))
					{
						Trace.TraceWarning($"Skipping pose outside site bounding box. Id={point.Id} DeviceId={point.Device.Id} Current points={asBuilt.NumberOfPoints}");
						continue;
					}
				}

				double leftX, leftY, leftZ, rightX, rightY, rightZ;
				// The left and right ends of the implement's cutting edge are derived from the
				// body pose and the implement size.
				valtaZo.PAMS.DataAccess.MachinePose.CalcCuttingEdge(point.BodyPose.Value, point.ImplementSize, out leftX, out leftY, out leftZ, out rightX, out rightY, out rightZ);
				PointPose left = new PointPose(leftX, leftY, leftZ, point);
				PointPose right = new PointPose(rightX, rightY, rightZ, point);

				Tuple<PointPose, PointPose> lastPoint;
				// A device's first accepted pose only seeds the dictionary, and each later pose
				// adds a cut from the previous edge to the current one; for example, poses A, B
				// and C of one device give the cuts A to B and B to C.
				if(lastPointByDeviceId.TryGetValue((int)point.Device.Id, out lastPoint))
				{
					asBuilt.AddCut(lastPoint.Item1.X, lastPoint.Item1.Y, lastPoint.Item1.Z, lastPoint.Item2.X, lastPoint.Item2.Y, lastPoint.Item2.Z, left.X, left.Y, left.Z, right.X, right.Y, right.Z);
				}
				// The current edge always replaces the stored one, so the next cut starts from
				// here.
				lastPointByDeviceId[(int)point.Device.Id] = new Tuple <PointPose, PointPose>(left, right);
			}
			stopwatch.Stop();

			// Build mesh for display
			Points.Clear();
			Triangles.Clear();
			// Points keep AsBuilt's index order, so the corner indexes returned by GetTriangle can
			// index Points directly.
			for( int i= Points.Count; i<asBuilt.NumberOfPoints; i++ )
			{
				double x,y,z;
				bool removed;
				asBuilt.GetPoint(i, out x, out y, out z, out removed);
				Points.Add(new Point(x,y));
			}

			for( int triangleIndex = 0; triangleIndex<asBuilt.NumberOfTriangles; triangleIndex++ )
			{
				int index0, index1, index2;
				double maxEdgeLength;
				bool removed;
				asBuilt.GetTriangle(triangleIndex, out index0, out index1, out index2, out maxEdgeLength, out removed);

				// A triangle already in the collection only has its Removed flag updated, while a
				// later index is appended with its corners looked up in Points.
				if( triangleIndex<Triangles.Count )
				{
					Triangles[triangleIndex].Removed= removed;
				}
				else
				{
					Triangles.Add(new Triangle(Points[index0], Points[index1], Points[index2], maxEdgeLength, removed));
				}
			}
		}

		Rect _viewBox;
		Map _map;

		/// <summary>
		/// With a zero interval and ApplicationIdle priority, the tick fires as soon as the
		/// dispatcher has no higher-priority work.
		/// </summary>
		private readonly DispatcherTimer _updateMeshTimer= new DispatcherTimer(DispatcherPriority.ApplicationIdle) { Interval= TimeSpan.Zero };
		private readonly Root _model;
		private readonly ServerRoot _serverModel;
	}
}
