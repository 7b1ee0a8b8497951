/*
 * Builds a table of spatial reference systems at construction. WGS 84 (4326) and ProjNet's Web
 * Mercator (3857) come first, then each WKT definition from the SRS service whose id is new.
 * Definitions that fail to parse are traced and skipped. Each id keeps both its ProjNet coordinate
 * system and a SpatialReferenceSystemInfo. TryConvert applies the source's affine transformation,
 * converts between base systems with a cached transform, then applies the target's inverse affine
 * transformation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar
{
    /// <summary>
    /// Converts coordinates with ProjNET between WGS 84, World Mercator and the systems the SRS service defines
    /// (SRID.csv); a site's local grid (affine transformation) is converted through its base system.
    /// </summary>
    public class ProjNetCoordinateTransformService : ICoordinateTransformService
    {
        /// <summary>
        /// Meters per degree along the equator for the WGS 84 semi-major axis: 2π·6378137/360 ≈
        /// 111319.49 m. It gives angular units a units-per-meter value.
        /// </summary>
        private const double MetersPerDegree = 2 * Math.PI * 6378137 / 360;
        private readonly Dictionary<long, SpatialReferenceSystemInfo> _systems = new Dictionary<long, SpatialReferenceSystemInfo>();
        private readonly Dictionary<long, CoordinateSystem> _coordinateSystems = new Dictionary<long, CoordinateSystem>();
        /// <summary>
        /// Cached per ordered pair of base SRIDs, so A→B and B→A are built and stored separately.
        /// </summary>
        private readonly Dictionary<Tuple<long, long>, MathTransform> _transforms = new Dictionary<Tuple<long, long>, MathTransform>();
        private readonly CoordinateTransformationFactory _transformationFactory = new CoordinateTransformationFactory();

        public ProjNetCoordinateTransformService(ISpatialReferenceSystemService spatialReferenceSystemService)
        {
            Wgs84 = Add(4326, GeographicCoordinateSystem.WGS84);
            WorldMercator = Add(3857, ProjectedCoordinateSystem.WebMercator);

            var factory = new CoordinateSystemFactory();
            foreach (var definition in spatialReferenceSystemService.GetSpatialReferenceSystemDefinitions())
            {
                try
                {
                    // Ids already present win, so a CSV definition cannot replace 4326, 3857 or an
                    // earlier duplicate.
                    if (!_systems.ContainsKey(definition.Item1))
                        Add(definition.Item1, factory.CreateFromWkt(definition.Item2));
                }
                catch (Exception ex)
                {
                    Trace.TraceWarning("Failed to read the spatial reference system {0}: {1}", definition.Item1, ex.Message);
                }
            }
        }

        public SpatialReferenceSystemInfo Wgs84 { get; }

        public SpatialReferenceSystemInfo WorldMercator { get; }

        public IReadOnlyCollection<SpatialReferenceSystemInfo> GetSpatialReferenceSystems() => _systems.Values.ToList();

        public SpatialReferenceSystemInfo GetSpatialReferenceSystem(long srid)
        {
            return _systems.TryGetValue(srid, out var srs) ? srs : null;
        }

        /// <summary>
        /// Name and units come from the base system, so a local grid reports those of the system it
        /// is built on.
        /// </summary>
        public string GetName(SpatialReferenceSystemInfo srs) => _coordinateSystems[srs.BaseSrs.Srid].Name;

        public string GetUnitName(SpatialReferenceSystemInfo srs, int dimension) => GetUnit(srs, dimension).Name;

        public string GetUnitAbbreviation(SpatialReferenceSystemInfo srs, int dimension) => GetUnitAbbreviation(GetUnit(srs, dimension));

        public double GetUnitsPerMeter(SpatialReferenceSystemInfo srs, int dimension)
        {
            var unit = GetUnit(srs, dimension);
            // Example: a foot with MetersPerUnit 0.3048 gives ≈3.2808 units per meter. A degree
            // gives 1/111319.49 ≈ 8.98e-6.
            return unit is LinearUnit linearUnit ? 1 / linearUnit.MetersPerUnit : 1 / MetersPerDegree;
        }

        public bool TryConvert(SpatialLocation location, SpatialReferenceSystemInfo targetSrs, out SpatialLocation result)
        {
            result = SpatialLocation.Unset;
            var sourceSrs = location.Srs;
            if (sourceSrs == null || targetSrs == null)
                return false;

            var point = new Point(location.X, location.Y);
            // A local grid's coordinates are first mapped into its base system.
            if (sourceSrs.UseAffineTransformation)
                point = sourceSrs.AffineTransformation.Transform(point);

            long sourceSrid = sourceSrs.BaseSrs.Srid, targetSrid = targetSrs.BaseSrs.Srid;
            if (sourceSrid != targetSrid)
            {
                try
                {
                    var xy = GetTransform(sourceSrid, targetSrid).Transform(new[] { point.X, point.Y });
                    // A non-finite result counts as a failed conversion, like an exception does.
                    if (double.IsNaN(xy[0]) || double.IsNaN(xy[1]) || double.IsInfinity(xy[0]) || double.IsInfinity(xy[1]))
                        return false;
                    point = new Point(xy[0], xy[1]);
                }
                catch (Exception ex)
                {
                    Trace.TraceWarning("Failed to convert {0}, {1} from {2} to {3}: {4}", location.X, location.Y, sourceSrid, targetSrid, ex.Message);
                    return false;
                }
            }

            if (targetSrs.UseAffineTransformation)
            {
                // The target's affine transformation maps grid to base coordinates, so its inverse
                // brings the converted point into the grid.
                var inverse = targetSrs.AffineTransformation;
                inverse.Invert();
                point = inverse.Transform(point);
            }

            result = new SpatialLocation(point.X, point.Y, targetSrs);
            return true;
        }

        private SpatialReferenceSystemInfo Add(long srid, CoordinateSystem coordinateSystem)
        {
            _coordinateSystems[srid] = coordinateSystem;
            // The first axis's unit decides the abbreviation and units per meter stored with the
            // system.
            var unit = coordinateSystem.GetUnits(0);
            var srs = new SpatialReferenceSystemInfo(srid, coordinateSystem.Name, GetUnitAbbreviation(unit),
                unit is LinearUnit linearUnit ? 1 / linearUnit.MetersPerUnit : 1 / MetersPerDegree, this);
            _systems[srid] = srs;
            return srs;
        }

        private IUnit GetUnit(SpatialReferenceSystemInfo srs, int dimension) => _coordinateSystems[srs.BaseSrs.Srid].GetUnits(dimension);

        private static string GetUnitAbbreviation(IUnit unit)
        {
            // Matching ignores case; an unknown unit name is returned as its own abbreviation.
            switch (unit.Name.ToLowerInvariant())
            {
                case "metre":
                case "meter":
                    return "m";
                case "foot":
                    return "ft";
                case "us survey foot":
                    return "ftUS";
                case "degree":
                    return "°";
                default:
                    return unit.Name;
            }
        }

        private MathTransform GetTransform(long sourceSrid, long targetSrid)
        {
            var key = Tuple.Create(sourceSrid, targetSrid);
            if (!_transforms.TryGetValue(key, out var transform))
            {
                // A SRID missing from _coordinateSystems throws here, and TryConvert catches that
                // and reports a failed conversion.
                transform = _transformationFactory.CreateFromCoordinateSystems(_coordinateSystems[sourceSrid], _coordinateSystems[targetSrid]).MathTransform;
                _transforms.Add(key, transform);
            }
            return transform;
        }
    }
}
