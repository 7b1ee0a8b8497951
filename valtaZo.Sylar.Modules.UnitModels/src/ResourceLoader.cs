/*
 * Builds one WPF ResourceDictionary from built-in unit models and icons plus any *.xaml files
 * found in configured folders, and announces each rebuild through ResourcesChanged. LoadResources
 * resets the merged list and adds the two built-in dictionaries. It then calls AddFile for each
 * file in the folders that ResolveUnitModelFolders yields, and each file is reported through the
 * status service. View models read Resources and query it again when the event fires.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Markup;
using System.Xml;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.UnitModels
{
    public class ResourceLoader
    {
        private readonly IStatusService _statusService;
        /// <summary>
        /// Has no entries of its own, so every lookup falls through to MergedDictionaries. WPF
        /// searches the last-added dictionary first, so folder files override the built-ins and
        /// later files override earlier ones.
        /// </summary>
        private readonly ResourceDictionary _resources = new ResourceDictionary();


        public ResourceLoader(IStatusService statusService)
        {
            _statusService = statusService;
        }

        /// <summary>
        /// Yields the configured folder unchanged when it is rooted. A relative setting is resolved
        /// against the application base directory, and in LAN mode also against the current working
        /// directory. Because this is an iterator, it rereads the settings each time it is
        /// enumerated.
        /// </summary>
        private IEnumerable<string> ResolveUnitModelFolders()
        {
            var scriptFolder = Root.IsLanMode ? Properties.Settings.Default.LanModeUnitModelsFolder : Properties.Settings.Default.UnitModelsFolder;

            if (Path.IsPathRooted(scriptFolder))
            {
                yield return scriptFolder;
            }
            else
            {
                yield return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, scriptFolder);

                if (Root.IsLanMode)
                {
                    yield return Path.Combine(Environment.CurrentDirectory, scriptFolder);
                }
            }
        }

        private void OnResourcesChanged(EventArgs e)
        {
            ResourcesChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Parses the file as XAML and merges it only if its root is a ResourceDictionary; any
        /// other root is dropped. On failure the status is finished with the error text and an
        /// ApplicationException is thrown. Inside LoadResources that stops the remaining files from
        /// loading and skips ResourcesChanged.
        /// </summary>
        public void AddFile(string path)
        {
            var status = _statusService.PushStatus($"Loading custom unit model file: '{path}'", this);

            try
            {
                using (var reader = XmlReader.Create(path))
                {
                    if (XamlReader.Load(reader) is ResourceDictionary dictionary)
                    {
                        _resources.MergedDictionaries.Add(dictionary);

                        var message = new StringBuilder();

                        message.AppendLine("Loaded resources");

                        foreach (var key in dictionary.Keys)
                        {
                            message.AppendLine(key.ToString());
                        }

                        status.Finish(message.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                status.Finish(e.Message);

                throw new ApplicationException($"Failed to load file '{path}': {e.Message}", e);
            }
        }

        public void LoadResources()
        {
            // Clearing first lets LoadResources be called again without stacking duplicate
            // dictionaries.
            _resources.MergedDictionaries.Clear();
            _resources.MergedDictionaries.Add(new Resources.DefaultUnitModels());
            _resources.MergedDictionaries.Add(new Resources.DefaultUnitIcons());            

            foreach (var folder in ResolveUnitModelFolders())
            {
                if (Directory.Exists(folder))
                {
                    foreach (var path in Directory.EnumerateFiles(folder, "*.xaml"))
                    {
                        AddFile(path);
                    }
                }
            }

            // Raised once, after every folder file has been merged, so subscribers recompute their
            // keys against the complete dictionary.
            OnResourcesChanged(EventArgs.Empty);
        }

        public ResourceDictionary Resources => _resources;

        public event EventHandler ResourcesChanged;

    }
}
