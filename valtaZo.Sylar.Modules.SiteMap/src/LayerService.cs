/*
 * Keeps an observable list of map layers, ordered by index, that matches the layer-info files
 * found in the subfolders of the current maps folder. The constructor sets up a FileSystemWatcher
 * on that folder and loads the layers already there. After that, each watcher event is posted to
 * the application dispatcher and removes or re-adds the affected layer. Changing the maps folder
 * through the property or the setting repoints the watcher and rebuilds the list.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using System.Diagnostics;
using valtaZo.Sylar.SiteMap.Infrastructure;
using valtaZo.Sylar.Modules.SiteMap.Properties;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.SiteMap
{
    public class LayerService : ILayerService
    {
        // This class maintains MapLayerInfo objects in sync with the contents of the file
        // system. Whenever the set of live objects is changed, it is broadcast using the
        // _mapLayers observable collection.

        private readonly FileSystemWatcher _infoFileWatcher = new FileSystemWatcher();
        private readonly ObservableCollection<MapLayerInfo> _mapLayers = new ObservableCollection<MapLayerInfo>();
        #region Constructor

        public LayerService()
        {
            // Watches only files named like the layer-info file, at any depth, for creation,
            // deletion, renames and content writes.
            _infoFileWatcher.IncludeSubdirectories = true;
            _infoFileWatcher.Filter = MapLayerInfo.FileName;
            _infoFileWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite;

            _infoFileWatcher.Created += _fileSystemWatcher_Created;
            _infoFileWatcher.Changed += _fileSystemWatcher_Changed;
            _infoFileWatcher.Deleted += _fileSystemWatcher_Deleted;
            _infoFileWatcher.Renamed += _infoFileWatcher_Renamed;

            Settings.Default.PropertyChanged += Properties_Settings_Default_PropertyChanged;

            // The default folder is created before the watcher gets its path, because assigning a
            // nonexistent path to the watcher throws; layers are loaded last, once the folder and
            // watcher are set.
            EnsureDefaultSitesFolderExist();
            UpdateFileSystemWatcherPaths();
            InitializeMapLayers();
        }

        #endregion

        #region Public Functions

        public static string DefaultMapsFolder
        {
            get
            {
                return Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "valtaZo"),
                    "iControl"), "Maps");
            }
        }

        public static string LanModeMapsFolder
        {
            get
            {
                // A relative setting is resolved against the current working directory, so a value
                // of Maps becomes the current directory joined with Maps; a rooted path is used as
                // is.
                return Path.IsPathRooted(Settings.Default.LanModeMapsFolder)
                    ? Settings.Default.LanModeMapsFolder
                    : Path.Combine(Environment.CurrentDirectory, Settings.Default.LanModeMapsFolder);
            }
        }

        public string MapsFolder
        {
            get
            {
                // LAN mode always wins; otherwise a null or empty MapsFolder setting falls back to
                // DefaultMapsFolder.
                return Root.IsLanMode ? LanModeMapsFolder : (string.IsNullOrEmpty(Settings.Default.MapsFolder) ? DefaultMapsFolder : Settings.Default.MapsFolder);
            }
            set
            {
                // The folder is fixed in LAN mode, so assigning it throws instead of storing a
                // setting the getter would ignore.
                if (Root.IsLanMode)
                    throw new InvalidOperationException("Cannot set MapsFolder in LAN mode");
                Settings.Default.MapsFolder = value;
                OnMapsFolderChanged();
            }
        }


        public ObservableCollection<MapLayerInfo> MapLayers
        {
            get
            {
                return _mapLayers;
            }
        }
        #endregion

        #region Private

        private void EnsureDefaultSitesFolderExist()
        {
            try
            {
                if (!Directory.Exists(DefaultMapsFolder))
                    Directory.CreateDirectory(DefaultMapsFolder);
            }
            catch (Exception e)
            {
                Trace.TraceError("Unable to create default sites folder ('{0}'): {1}", DefaultMapsFolder, e);
            }
        }

        private string GetFolderName(string path)
        {
            return Path.GetFileName(path);
        }

        private void TryAddMapLayer(string directory)
        {
            try
            {
                // Any exception while loading the info or reading the folder is logged and the
                // folder is skipped, leaving the list unchanged.
                MapLayerInfo info = MapLayerInfo.Load(directory);
                info.Folder = directory;
                info.FolderDateCreated = Directory.GetCreationTime(directory);
                // Keeps the list sorted by Index, then by source-file creation time: with layers
                // of Index 1 and 3, a new Index 2 goes before the 3; on an equal Index it goes
                // before the first one created later, otherwise it is appended.
                MapLayerInfo nextInfo = _mapLayers.FirstOrDefault(i => i.Index > info.Index || 
                    (i.Index == info.Index && i.SourceFileCreationTime > info.SourceFileCreationTime));
                if (nextInfo != null)
                {
                    _mapLayers.Insert(_mapLayers.IndexOf(nextInfo), info);
                }
                else
                {
                    _mapLayers.Add(info);
                }
            }
            catch (Exception e)
            {
                Trace.TraceError("Failed to load map layer from ('{0}'): {1}", directory, e);
            }
        }

        private void RemoveMapLayer(string directory)
        {
            string folderName = GetFolderName(directory);
            // Matches on the last path segment only, so every layer in a folder of that name is
            // removed; the matches are copied first because the collection cannot change while
            // being enumerated.
            foreach (MapLayerInfo info in _mapLayers.Where(info => GetFolderName(info.Folder) == folderName).ToList())
                _mapLayers.Remove(info);
        }

        private void InitializeMapLayers()
        {
            // Only direct subfolders holding a layer-info file are loaded; a missing maps folder
            // leaves the list empty.
            _mapLayers.Clear();
            if (Directory.Exists(MapsFolder))
            {
                foreach (string directory in Directory.GetDirectories(MapsFolder)
                    .Where(d => File.Exists(Path.Combine(d, MapLayerInfo.FileName))))
                {
                    TryAddMapLayer(directory);
                }
            }
        }

        private void UpdateFileSystemWatcherPaths()
        {
            try
            {
                // A missing or invalid path throws here; the error is logged and events are
                // switched off so the previous folder stops being watched.
                _infoFileWatcher.Path = MapsFolder;
                _infoFileWatcher.EnableRaisingEvents = true;
            }
            catch (Exception e)
            {
                Trace.TraceError(e.ToString());
                _infoFileWatcher.EnableRaisingEvents = false;
            }
        }

        private void OnMapsFolderChanged()
        {
            UpdateFileSystemWatcherPaths();
            InitializeMapLayers();
        }

        #endregion

        #region Event Handlers

        private void _fileSystemWatcher_Created(object sender, FileSystemEventArgs e)
        {
            // FileSystemWatcher raises events on a background thread, so the work is posted to the
            // dispatcher rather than changing the observable collection from the watcher's thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                string directory = Path.GetDirectoryName(e.FullPath);
                TryAddMapLayer(directory);
            }));
        }

        private void _fileSystemWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                string directory = Path.GetDirectoryName(e.FullPath);
                // An edited info file replaces its entry: removing first avoids a duplicate, and
                // re-adding puts it at its new sorted position.
                RemoveMapLayer(directory);
                TryAddMapLayer(directory);
            }));
        }


        private void _fileSystemWatcher_Deleted(object sender, FileSystemEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                string directory = Path.GetDirectoryName(e.FullPath);
                RemoveMapLayer(directory);
            }));
        }

        private void _infoFileWatcher_Renamed(object sender, RenamedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Renaming away from the info file name removes the layer; renaming onto it
                // reloads the folder, removing first in case that folder is already listed.
                if (Path.GetFileName(e.OldName) == MapLayerInfo.FileName)
                {
                    // remove
                    string directory = Path.GetDirectoryName(e.OldFullPath);
                    RemoveMapLayer(directory);
                }
                if (Path.GetFileName(e.Name) == MapLayerInfo.FileName)
                {
                    // add
                    string directory = Path.GetDirectoryName(e.FullPath);
                    RemoveMapLayer(directory);
                    TryAddMapLayer(directory);
                }
            }));
        }

        private void Properties_Settings_Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reloads on any change to the MapsFolder setting, including changes made outside this
            // class.
            if (e.PropertyName.Equals("MapsFolder"))
                OnMapsFolderChanged();
        }

        #endregion
    }
}
