using System.Windows;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Infrastructure;

/// <summary>
/// Provides a spatial reference system.
/// </summary>
public interface IHaveSpatialReferenceSystem
{
    /// <summary>
    /// Gets the spatial reference system.
    /// </summary>
    /// <value>
    /// The spatial reference system.
    /// </value>
    SpatialReferenceSystemInfo Srs { get; }
}
