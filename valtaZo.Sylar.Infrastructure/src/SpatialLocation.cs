/*
 * Holds an immutable point with X, Y and Z in a spatial reference system and compares points by
 * value. The reference system counts as equal only when it is the same object. The default value
 * has zero coordinates and no system, and it stands for no location.
 */
using System.Windows;

namespace valtaZo.Sylar.Infrastructure
{
    /// <summary>
    /// A location in a spatial reference system. <see cref="Unset"/> (no system) stands for "no location".
    /// </summary>
    public struct SpatialLocation
    {
        public static readonly SpatialLocation Unset = default(SpatialLocation);

        public SpatialLocation(double x, double y, SpatialReferenceSystemInfo srs)
            : this(x, y, 0, srs)
        {
        }

        public SpatialLocation(double x, double y, double z, SpatialReferenceSystemInfo srs)
        {
            X = x;
            Y = y;
            Z = z;
            Srs = srs;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public SpatialReferenceSystemInfo Srs { get; }

        public static implicit operator Point(SpatialLocation location) => new Point(location.X, location.Y);

        public static bool operator ==(SpatialLocation a, SpatialLocation b) => a.Equals(b);
        public static bool operator !=(SpatialLocation a, SpatialLocation b) => !a.Equals(b);

        /// <summary>
        /// Double.Equals treats NaN as equal to NaN, so locations with NaN coordinates are equal
        /// here. The hash leaves Srs out, so equal locations still hash alike.
        /// </summary>
        public override bool Equals(object obj) =>
            obj is SpatialLocation o && X.Equals(o.X) && Y.Equals(o.Y) && Z.Equals(o.Z) && ReferenceEquals(Srs, o.Srs);

        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ Z.GetHashCode();

        public override string ToString() => $"{X}, {Y}, {Z} ({Srs})";
    }
}
