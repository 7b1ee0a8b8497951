/*
 * Finds the x/y bounding box of a netDxf drawing. It walks the drawing's entity collections and
 * widens a running minimum and maximum with the points each entity gives. The AjustExtents
 * overloads do the widening for 3D points, for 2D points and for a circle given by its centre and
 * radius. DeduceDrawingExtents writes the box into the caller's Rect with Y set to the top edge,
 * and leaves the Rect untouched when no point widened the box.
 */
using System.Windows;
using netDxf;
using netDxf.Entities;

namespace valtaZo.Sylar.ImportFile {
	public static class DxfUtils {
		public static bool ExtractDrawingExtents(DxfDocument dxf, ref Rect extents) {
			return false;
		}

		/// <summary>
		/// Only X and Y take part, so Z never changes the box; each test is separate, so one point
		/// can move both a minimum and a maximum.
		/// </summary>
		private static void AjustExtents(Vector3 p, ref double xmin, ref double xmax, ref double ymin, ref double ymax) {
			if (p.X < xmin) xmin = p.X;
			if (p.X > xmax) xmax = p.X;
			if (p.Y < ymin) ymin = p.Y;
			if (p.Y > ymax) ymax = p.Y;
		}

		/// <summary>
		/// Same widening for 2D positions, such as the polyline vertex positions passed in below.
		/// </summary>
		private static void AjustExtents(Vector2 p, ref double xmin, ref double xmax, ref double ymin, ref double ymax) {
			if (p.X < xmin) xmin = p.X;
			if (p.X > xmax) xmax = p.X;
			if (p.Y < ymin) ymin = p.Y;
			if (p.Y > ymax) ymax = p.Y;
		}

		/// <summary>
		/// Widens by the whole circle around the centre, e.g. centre (10, 5) with radius 2 gives x
		/// 8..12 and y 3..7; an arc gets its full circle, so its box can be larger than the arc
		/// itself.
		/// </summary>
		private static void AjustExtents(Vector3 p, ref double xmin, ref double xmax, ref double ymin, ref double ymax, double radius) {
			if ((p.X - radius) < xmin) xmin = p.X - radius;
			if ((p.X + radius) > xmax) xmax = p.X + radius;
			if ((p.Y - radius) < ymin) ymin = p.Y - radius;
			if ((p.Y + radius) > ymax) ymax = p.Y + radius;

		}

		public static void DeduceDrawingExtents(DxfDocument dxf, ref Rect extents) {
			// The minimums start at the largest double and the maximums at double.MinValue, the
			// most negative double, so the first point sets all four.
			double xmin = double.MaxValue, xmax = double.MinValue;
			double ymin = double.MaxValue, ymax = double.MinValue;

			foreach (var arc in dxf.Arcs) {
				AjustExtents(arc.Center, ref xmin, ref xmax, ref ymin, ref ymax, arc.Radius);
			}
			foreach (var circle in dxf.Circles) {
				AjustExtents(circle.Center, ref xmin, ref xmax, ref ymin, ref ymax, circle.Radius);
			}
			foreach (var ellipse in dxf.Ellipses) {
			}
			foreach (var face in dxf.Faces3d) {
				AjustExtents(face.FirstVertex, ref xmin, ref xmax, ref ymin, ref ymax);
				AjustExtents(face.SecondVertex, ref xmin, ref xmax, ref ymin, ref ymax);
				AjustExtents(face.ThirdVertex, ref xmin, ref xmax, ref ymin, ref ymax);
				AjustExtents(face.FourthVertex, ref xmin, ref xmax, ref ymin, ref ymax);
			}
			foreach (var line in dxf.Lines) {
				AjustExtents(line.StartPoint, ref xmin, ref xmax, ref ymin, ref ymax);
				AjustExtents(line.EndPoint, ref xmin, ref xmax, ref ymin, ref ymax);
			}
			foreach (var point in dxf.Points) {
				AjustExtents(point.Position, ref xmin, ref xmax, ref ymin, ref ymax);
			}
			foreach (var polyline in dxf.Polylines) {
				foreach (var vertex in polyline.Vertexes) {
					AjustExtents(vertex.Position, ref xmin, ref xmax, ref ymin, ref ymax);
				}
			}
			foreach (var polyline in dxf.LwPolylines) {
				foreach (var vertex in polyline.Vertexes) {
					AjustExtents(vertex.Position, ref xmin, ref xmax, ref ymin, ref ymax);
				}
			}
			foreach (var mline in dxf.MLines) {
				foreach (var vertex in mline.Vertexes) {
					AjustExtents(vertex.Location, ref xmin, ref xmax, ref ymin, ref ymax);
				}
			}
			foreach (var text in dxf.Texts) {
				AjustExtents(text.Position, ref xmin, ref xmax, ref ymin, ref ymax);
			}
			// No point widened the box: xmin is still double.MaxValue and xmax double.MinValue.
			if (xmin > xmax)
				return; // empty drawing: nothing to measure
			// extents must not be Rect.Empty, because WPF throws when a property of Rect.Empty is
			// set.
			extents.X = xmin;
			// Y takes the top edge, not ymin: points (0,0) and (4,3) give X 0, Y 3, Width 4,
			// Height 3.
			extents.Y = ymax;
			extents.Width = xmax - xmin;
			extents.Height = ymax - ymin;
		}
	}
}
