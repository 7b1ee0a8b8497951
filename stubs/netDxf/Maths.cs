/*
 * Stand-in for netDxf's vectors, matrix and maths helpers (the members the program calls).
 */
using System;

namespace netDxf
{
    public struct Vector2
    {
        public Vector2(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Vector3
    {
        public Vector3(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }

    // The plan part of a 3x3 matrix: column 1 is the X axis, column 2 the Y axis.
    public struct Matrix3
    {
        public double M11 { get; set; }
        public double M12 { get; set; }
        public double M21 { get; set; }
        public double M22 { get; set; }
    }

    public static class MathHelper
    {
        public static bool IsZero(double number) => Math.Abs(number) <= 1e-12;

        // The DXF arbitrary axis algorithm: the object coordinate system of an extrusion direction.
        public static Matrix3 ArbitraryAxis(Vector3 zAxis)
        {
            Vector3 n = Unit(zAxis);
            Vector3 ax = Math.Abs(n.X) < 1 / 64.0 && Math.Abs(n.Y) < 1 / 64.0 ? Unit(new Vector3(n.Z, 0, -n.X)) : Unit(new Vector3(-n.Y, n.X, 0));
            Vector3 ay = Unit(new Vector3(n.Y * ax.Z - n.Z * ax.Y, n.Z * ax.X - n.X * ax.Z, n.X * ax.Y - n.Y * ax.X));
            return new Matrix3 { M11 = ax.X, M21 = ax.Y, M12 = ay.X, M22 = ay.Y };
        }

        static Vector3 Unit(Vector3 v)
        {
            double l = Math.Sqrt(v.X * v.X + v.Y * v.Y + v.Z * v.Z);
            return new Vector3(v.X / l, v.Y / l, v.Z / l);
        }
    }
}
