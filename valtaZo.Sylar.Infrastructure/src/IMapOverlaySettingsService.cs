namespace valtaZo.Sylar.Infrastructure;

/// <summary>
/// The MapOverlaySettingsService is used to manage per-map overlay settings.
/// </summary>
public interface IMapOverlaySettingsService
{
    /// <summary>
    /// Gets the map overlay settings for the specified <paramref name="map"/>.
    /// </summary>
    /// <typeparam name="T">The settings type.</typeparam>
    /// <param name="map">The <see cref="Map"/>.</param>
    /// <returns>
    /// The map overlay settings.
    /// </returns>
    T GetSettings<T>(Map map) where T : IMapOverlaySettings, new();
}
