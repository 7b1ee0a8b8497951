namespace valtaZo.Sylar.Infrastructure
{
    public interface IHaveSpatialLocation
    {
        /// <summary>
        /// Determines whether the entity has a Spatial Location for the given SpatialReferenceSystem.
        /// </summary>
        /// <param name="srs">The map's Spatial Reference.</param>
        bool HasLocation(SpatialReferenceSystemInfo srs);

        /// <summary>
        /// Gets the spatial location in the specified Spatial Reference System (SRS).
        /// </summary>
        /// <param name="srs">The Spatial Reference System in which the Spatial Location is expected to be returned.</param>
        /// <returns>The Spatial Location.</returns>
        SpatialLocation GetLocation(SpatialReferenceSystemInfo srs);
    }
}
