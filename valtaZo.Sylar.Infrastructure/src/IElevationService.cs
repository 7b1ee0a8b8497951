using System;

namespace valtaZo.Sylar.Infrastructure
{
    /// <summary>
    /// Represents a service that provides elevation calculations.
    /// </summary>
    public interface IElevationService
    {
        /// <summary>
        /// Try to calculate the elevation of the specified location.
        /// </summary>
        /// <param name="easting">The easting / longitude.</param>
        /// <param name="northing">The northing / latitude.</param>
        /// <param name="srs">The spatial reference system that the coordinates are specified in.</param>
        /// <param name="elevation">When successful, this will contain the elevation.</param>
        /// <returns>True when the elevation was calculated, otherwise false.</returns>
        bool CalculateElevation(double easting, double northing, SpatialReferenceSystemInfo srs, out double elevation);

        /// <summary>
        /// Occurs when the underlying surface has been replaced.
        /// </summary>
        event EventHandler SurfaceChanged;
    }
}
