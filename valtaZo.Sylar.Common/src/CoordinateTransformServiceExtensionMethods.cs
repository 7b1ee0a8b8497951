/*
 * Extension helpers on ICoordinateTransformService that convert between WGS84 latitude/longitude
 * and another spatial reference system, and that convert WPF points and bounding boxes between two
 * systems. Every conversion ends in service.TryConvert. The overloads with separate coordinate
 * outputs wrap the SpatialLocation overloads and report failure as NaN outputs with a false
 * return. Convert reports failure as a NaN point.
 */
namespace valtaZo.Sylar.Common
{
    using System.Windows;
    using valtaZo.Sylar.Infrastructure;

    public static class CoordinateTransformServiceExtensionMethods
    {
        public static bool TryConvertFromWgs84(this ICoordinateTransformService service, double latitude, double longitude,
            SpatialReferenceSystemInfo targetSrs, out SpatialLocation result)
        {
            // SpatialLocation takes X before Y, so longitude goes first and latitude second; the
            // WGS84 system comes from the service itself.
            return service.TryConvert(new SpatialLocation(longitude, latitude, service.Wgs84), targetSrs, out result);
        }

        public static bool TryConvertFromWgs84(this ICoordinateTransformService service, double latitude, double longitude,
            SpatialReferenceSystemInfo targetSrs, out double eastings, out double northings)
        {
            SpatialLocation location;

            if (TryConvertFromWgs84(service, latitude, longitude, targetSrs, out location))
            {
                eastings = location.X;
                northings = location.Y;
                return true;
            }

            // On failure both outputs are set to NaN, so a caller that ignores the return value
            // still gets values that propagate as invalid rather than zeros.
            eastings = double.NaN;
            northings = double.NaN;
            return false;
        }

        public static bool TryConvertToWgs84(this ICoordinateTransformService service, double eastints, double northings,
            SpatialReferenceSystemInfo srs, out SpatialLocation result)
        {
            return service.TryConvert(new SpatialLocation(eastints, northings, srs), service.Wgs84, out result);
        }

        public static bool TryConvertToWgs84(this ICoordinateTransformService service, double eastints, double northings,
            SpatialReferenceSystemInfo srs, out double latitude, out double longitude)
        {
            SpatialLocation location;

            if (TryConvertToWgs84(service, eastints, northings, srs, out location))
            {
                // Y carries latitude and X carries longitude, matching the order used when the
                // location was built.
                latitude = location.Y;
                longitude = location.X;
                return true;
            }

            latitude = double.NaN;
            longitude = double.NaN;
            return false;
        }

        public static Point Convert(this ICoordinateTransformService service, Point Location,
            SpatialReferenceSystemInfo sourceSrs, SpatialReferenceSystemInfo targetSrs)
        {
            // Identical SRS objects skip the service and return the input point unchanged; two
            // distinct objects that describe the same system still go through TryConvert.
            if (ReferenceEquals(sourceSrs, targetSrs))
            {
                return Location;
            }

            SpatialLocation convertedLocation;
            if (!service.TryConvert(new SpatialLocation(Location.X, Location.Y, sourceSrs), targetSrs, out convertedLocation))
            {
                // A failed conversion yields (NaN, NaN) instead of an exception.
                return new Point(double.NaN, double.NaN);
            }

            // The SpatialLocation result is returned through its conversion to Point, which
            // carries no reference system.
            return convertedLocation;
        }

        public static BoundingBox Convert(this ICoordinateTransformService service, BoundingBox boundingBox,
            SpatialReferenceSystemInfo sourceSrs, SpatialReferenceSystemInfo targetSrs)
        {
            // Each corner is converted on its own; if either one fails, that corner becomes NaN in
            // the returned box.
            Point upperLeft = Convert(service, boundingBox.UpperLeft, sourceSrs, targetSrs);
            Point lowerRight = Convert(service, boundingBox.LowerRight, sourceSrs, targetSrs);
            return new BoundingBox(upperLeft, lowerRight);
        }
    }
}
