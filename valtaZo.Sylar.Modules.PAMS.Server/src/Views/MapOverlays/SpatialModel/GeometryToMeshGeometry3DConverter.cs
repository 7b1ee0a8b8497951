/*
 * Turns a Geometry into a WPF MeshGeometry3D for one-way binding by extruding each component. The
 * V1 ends of a component's extrusion lines form a top polygon and the V2 ends form a bottom
 * polygon. Each polygon is capped, and quads join neighbouring points into side walls. Every face
 * is appended to one shared mesh as its own triangle fan.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views.MapOverlays.SpatialModel
{
    class GeometryToMeshGeometry3DConverter : IValueConverter
    {
        #region IValueConverter Interface
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null source yields UnsetValue so the binding uses its fallback, and any value that
            // is not a Geometry passes through unchanged.
            if (value == null)
            {
                return DependencyProperty.UnsetValue;
            }
            else if (!(value is valtaZo.PAMS.DataAccess.Geometry))
            {
                return value;
            }

            return CreateMesh(value as valtaZo.PAMS.DataAccess.Geometry);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter works one way only, so a two-way binding that writes back will throw
            // here.
            throw new NotSupportedException();
        }

        #endregion

        private System.Windows.Media.Media3D.MeshGeometry3D CreateMesh(valtaZo.PAMS.DataAccess.Geometry geometry)
        {
            System.Windows.Media.Media3D.MeshGeometry3D mesh = new System.Windows.Media.Media3D.MeshGeometry3D();

            foreach (var comp in geometry.Components)
            {
                Point3D[] top = comp.ExtrusionLines.Select(l => new Point3D(l.V1.X, l.V1.Y, l.V1.Z)).ToArray();
                AddFace(top, mesh);

                Point3D[] bottom = comp.ExtrusionLines.Select(l => new Point3D(l.V2.X, l.V2.Y, l.V2.Z)).ToArray();
                AddFace(bottom, mesh);

                // Top and bottom come from the same line list, so they always have the same length
                // and matching indices.
                int length = top.Length;

                for (int i = 1; i < length; i++)
                {
                    var side = new[] { top[i - 1], top[i], bottom[i], bottom[i - 1] };

                    AddFace(side, mesh);
                }

                // This wall closes the loop from the last point back to the first, e.g. 4 lines
                // give walls 0-1, 1-2 and 2-3 in the loop and 0-3 here.
                var finalSide = new[] { top[0], top[length - 1], bottom[length - 1], bottom[0] };
                AddFace(finalSide, mesh);

            }


            return mesh;
        }

        private void AddFace(Point3D[] vertices, MeshGeometry3D mesh)
        {
            // Fan triangulation: n vertices give n-2 triangles (0,i+1,i+2), so a quad becomes
            // (0,1,2) and (0,2,3). This covers the polygon exactly when it is convex. Vertices are
            // appended fresh, so faces share no positions, and initialIndex offsets the indices to
            // this face's block.
            int triangleMax = vertices.Length - 2;
            int initialIndex = mesh.Positions.Count;

            foreach (var point in vertices)
            {
                mesh.Positions.Add(point);
            }

            for (int i = 0; i < triangleMax; i++)
            {
                mesh.TriangleIndices.Add(initialIndex);
                mesh.TriangleIndices.Add(initialIndex + i + 1);
                mesh.TriangleIndices.Add(initialIndex + i + 2);

            }
        }
    }
}
