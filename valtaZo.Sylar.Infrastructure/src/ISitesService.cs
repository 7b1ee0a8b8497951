using System;

namespace valtaZo.Sylar.Infrastructure;

/// <summary>
/// Sites related functionality.
/// </summary>
public interface ISitesService
{
    /// <summary>
    /// Adds the site.
    /// </summary>
    /// <param name="siteName">Name of the site.</param>
    void AddSite(string siteName);

    /// <summary>
    /// Removes the site.
    /// </summary>
    /// <param name="siteName">Name of the site.</param>
    void RemoveSite(string siteName);

    /// <summary>
    /// Renames the site.
    /// </summary>
    /// <param name="currentSiteName">Name of the current site.</param>
    /// <param name="newSiteName">Name of the new site.</param>
    void RenameSite(string currentSiteName, string newSiteName);

    /// <summary>
    /// Determines whether the site exists.
    /// </summary>
    /// <param name="siteName">Name of the site.</param>
    /// <returns>
    /// <c>true</c> if it site exists; else <c>false</c>.
    /// </returns>
    bool SiteExist(string siteName);

    /// <summary>
    /// Gets the site names.
    /// </summary>
    /// <value>
    /// The site names.
    /// </value>
    string[] SiteNames { get; }

    /// <summary>
    /// Loads an object with a specified id from the site with the specific name or create a new one.
    /// </summary>
    /// <typeparam name="T">The object type.</typeparam>
    /// <param name="siteName">Name of the site.</param>
    /// <param name="id">The identifier.</param>
    /// <returns>
    /// An instance of the object.
    /// </returns>
    T LoadOrNew<T>(string siteName, string id) where T : new();

    /// <summary>
    /// Saves an object with a specified id to the site with the specified name.
    /// </summary>
    /// <typeparam name="T">The object type.</typeparam>
    /// <param name="siteName">Name of the site.</param>
    /// <param name="id">The identifier.</param>
    /// <param name="o">The object.</param>
    void Save<T>(string siteName, string id, T o);

    /// <summary>
    /// Raised when the current access rights have changed.
    /// </summary>
    event EventHandler AccessChanged;

    /// <summary>
    /// Raised when site names have changed.
    /// </summary>
    event EventHandler SiteNamesChanged;

    /// <summary>
    /// Raised when a file changed.
    /// </summary>
    event EventHandler<FileChangedEventArgs> FileChanged;
}
