namespace valtaZo.Sylar.Infrastructure;

/// <summary>
/// Per-map overlay settings.
/// </summary>
public interface IMapOverlaySettings
{
    /// <summary>
    /// Gets or sets whether this map is the main map.
    /// </summary>
    /// <value>
    /// True if this map is the main map.
    /// </value>
    bool IsMainMap { get; set; }
}
