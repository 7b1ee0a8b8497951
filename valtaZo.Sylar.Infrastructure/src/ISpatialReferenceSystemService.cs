using System;
using System.Collections.Generic;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Infrastructure;

/// <summary>
/// Spatial reference system service.
/// </summary>
public interface ISpatialReferenceSystemService
{
    /// <summary>
    /// Gets the spatial reference system definitions.
    /// </summary>
    /// <returns>
    /// The spatial reference system definitions.
    /// </returns>
    /// <see cref="http://spatialreference.org/"/>
    IEnumerable<Tuple<long, string>> GetSpatialReferenceSystemDefinitions();
}
