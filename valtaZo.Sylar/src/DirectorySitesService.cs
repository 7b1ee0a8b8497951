/*
 * Stores each site as a folder under LocalDataPath\Sites and each saved object as an
 * XML-serialized file named by its id. A FileSystemWatcher over the whole tree turns changes into
 * events. Top-level entries raise SiteNamesChanged, and files directly inside a site folder raise
 * FileChanged. A missing or unreadable file loads as a new default instance.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar
{
    /// <summary>
    /// Keeps each site as a folder of SitesFolder and each object saved for a site as an XML file named by its id
    /// (no extension). Changes of the folders and files, also those made by others, are reported on the thread that
    /// created the service.
    /// </summary>
    public class DirectorySitesService : ISitesService, IDisposable
    {
        private readonly FileSystemWatcher _watcher;
        /// <summary>
        /// Captured when the service is created. If that thread has no context, events are raised
        /// directly on the watcher's thread-pool thread.
        /// </summary>
        private readonly SynchronizationContext _context = SynchronizationContext.Current;

        public DirectorySitesService(Root root)
        {
            SitesFolder = Path.Combine(root.LocalDataPath, "Sites");
            Directory.CreateDirectory(SitesFolder);
            _watcher = new FileSystemWatcher(SitesFolder) { IncludeSubdirectories = true };
            _watcher.Created += (s, e) => OnFileSystemChanged(e.FullPath);
            _watcher.Changed += (s, e) => OnFileSystemChanged(e.FullPath);
            _watcher.Deleted += (s, e) => OnFileSystemChanged(e.FullPath);
            // A rename is reported as two changes, one for the old path and one for the new path.
            // A renamed site therefore raises SiteNamesChanged twice.
            _watcher.Renamed += (s, e) => { OnFileSystemChanged(e.OldFullPath); OnFileSystemChanged(e.FullPath); };
            _watcher.EnableRaisingEvents = true;
        }

        public string SitesFolder { get; }

        public string[] SiteNames => Directory.GetDirectories(SitesFolder).Select(Path.GetFileName).ToArray();

        public event EventHandler AccessChanged;
        public event EventHandler SiteNamesChanged;
        public event EventHandler<FileChangedEventArgs> FileChanged;

        public void AddSite(string siteName)
        {
            // CreateDirectory does not fail on an existing folder, so this check is what makes
            // adding a duplicate site throw.
            if (SiteExist(siteName))
                throw new ArgumentException("The site '" + siteName + "' exists already.");
            Directory.CreateDirectory(GetSiteFolder(siteName));
        }

        public void RemoveSite(string siteName)
        {
            Directory.Delete(GetSiteFolder(siteName), true);
        }

        public void RenameSite(string currentSiteName, string newSiteName)
        {
            Directory.Move(GetSiteFolder(currentSiteName), GetSiteFolder(newSiteName));
        }

        public bool SiteExist(string siteName)
        {
            return Directory.Exists(GetSiteFolder(siteName));
        }

        public T LoadOrNew<T>(string siteName, string id) where T : new()
        {
            var path = Path.Combine(GetSiteFolder(siteName), id);
            if (!File.Exists(path))
                return new T();
            try
            {
                using (var stream = File.OpenRead(path))
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Failed to load '{0}': {1}", path, ex);
                return new T();
            }
        }

        public void Save<T>(string siteName, string id, T o)
        {
            var folder = GetSiteFolder(siteName);
            // Creates the site folder when needed, so saving for a site that was never added still
            // works; an existing file is overwritten.
            Directory.CreateDirectory(folder);
            using (var stream = File.Create(Path.Combine(folder, id)))
                new XmlSerializer(typeof(T)).Serialize(stream, o);
        }

        public void Dispose()
        {
            _watcher.Dispose();
        }

        private string GetSiteFolder(string siteName)
        {
            return Path.Combine(SitesFolder, siteName);
        }

        private void OnFileSystemChanged(string fullPath)
        {
            // Example: under SitesFolder, "Pit A\layout" splits into two parts and raises a file
            // change. "Pit A" alone gives one part, a site name change. Deeper paths raise
            // nothing.
            var relative = fullPath.Substring(SitesFolder.Length).Trim(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var parts = relative.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            if (parts.Length == 1)
                Post(() => SiteNamesChanged?.Invoke(this, EventArgs.Empty));
            else if (parts.Length == 2)
                Post(() => FileChanged?.Invoke(this, new FileChangedEventArgs { Sender = this, SiteName = parts[0], FileName = parts[1] }));
        }

        private void Post(Action action)
        {
            if (_context != null)
                _context.Post(_ => action(), null);
            else
                action();
        }
    }
}
