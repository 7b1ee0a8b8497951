using System.Collections.Generic;

namespace valtaZo.Sylar.Infrastructure
{
    /// <summary>
    /// Represents a service that can be used to transform coordinates between different spatial reference systems.
    /// </summary>
    public interface ICoordinateTransformService
    {
        /// <summary>
        /// Gets all of the spatial reference systems supported by the service.
        /// </summary>
        /// <returns>A collection of spatial reference systems</returns>
        IReadOnlyCollection<SpatialReferenceSystemInfo> GetSpatialReferenceSystems();

        /// <summary>
        /// Gets the spatial reference system with the supplied identifier.
        /// </summary>
        /// <param name="srid">The unique identifier for the spatial reference system</param>
        /// <returns>A spatial reference system or null if not found.</returns>
        SpatialReferenceSystemInfo GetSpatialReferenceSystem(long srid);

        /// <summary>
        /// Gets the spatial reference system for WGS84.
        /// </summary>
        SpatialReferenceSystemInfo Wgs84 { get; }

        /// <summary>
        /// Gets the spatial reference system for World Mercator.
        /// </summary>
        SpatialReferenceSystemInfo WorldMercator { get; }

        /// <summary>
        /// Gets the name of the supplied spatial reference system
        /// </summary>
        /// <param name="srs">The spatial reference system.</param>
        /// <returns>A reference system name (not necessarily unique).</returns>
        string GetName(SpatialReferenceSystemInfo srs);

        /// <summary>
        /// Gets the name of the units used by the spatial reference system on the given dimension.
        /// </summary>
        /// <param name="srs">The spatial reference system.</param>
        /// <param name="dimension">The dimension, where 0 is easting/longitude, 1 is northing/latitude, 2 is elevation.</param>
        /// <returns>A unit name.</returns>
        string GetUnitName(SpatialReferenceSystemInfo srs, int dimension);

        /// <summary>
        /// Gets the abbreviation of the units used by the spatial reference system on the given dimension.
        /// </summary>
        /// <param name="srs">The spatial reference system.</param>
        /// <param name="dimension">The dimension, where 0 is easting/longitude, 1 is northing/latitude, 2 is elevation.</param>
        /// <returns>A unit abbreviation.</returns>
        string GetUnitAbbreviation(SpatialReferenceSystemInfo srs, int dimension);

        /// <summary>
        /// Gets the number of units per SI meter used by the spatial reference 
        /// system on the given dimension.
        /// </summary>
        /// <param name="srs">The spatial reference system.</param>
        /// <param name="dimension">The dimension, where 0 is easting/longitude, 1 is northing/latitude, 2 is elevation.</param>
        /// <returns>The number of units per meter.</returns>
        double GetUnitsPerMeter(SpatialReferenceSystemInfo srs, int dimension);

        /// <summary>
        /// Attempts to convert a location from its spatial reference system to 
        /// some other spatial reference system.
        /// </summary>
        /// <param name="location">The original location.</param>
        /// <param name="targetSrs">The target spatial reference system.</param>
        /// <param name="result">The transformed location.</param>
        /// <returns>True if the transformation was successful, otherwise false.</returns>
        bool TryConvert(SpatialLocation location, SpatialReferenceSystemInfo targetSrs, out SpatialLocation result);
    }
}
