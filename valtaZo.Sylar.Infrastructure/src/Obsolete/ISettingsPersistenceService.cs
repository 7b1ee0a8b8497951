using System;

namespace valtaZo.Sylar.Infrastructure.Obsolete;

/// <summary>
/// Settings persistence service.
/// </summary>
public interface ISettingsPersistenceService
{
    /// <summary>
    /// Loads an object with specified id or a default value.
    /// </summary>
    /// <typeparam name="T">The type of the object.</typeparam>
    /// <param name="id">The id.</param>
    /// <returns>The object or a default value.</returns>
    T LoadOrDefault<T>(string id);

    /// <summary>
    /// Saves an object with specified id.
    /// </summary>
    /// <typeparam name="T">The type of the object.</typeparam>
    /// <param name="id">The id.</param>
    /// <param name="o">The object.</param>
    void Save<T>(string id, T o) where T : new();

    /// <summary>
    /// Gets the local data path.
    /// </summary>
    /// <value>
    /// The local data path.
    /// </value>
    string LocalDataPath { get; }
}
