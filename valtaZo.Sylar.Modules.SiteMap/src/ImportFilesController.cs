using System;
using System.Diagnostics;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.SiteMap
{
    /// <summary>
    /// Imports the files the shell publishes (dropped on its window, or -Import) as map layers of the maps folder,
    /// one ImportFile.exe run per file, in the active site's grid.
    /// </summary>
    public class ImportFilesController
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly ILayerService _layerService;

        public ImportFilesController(IEventAggregator eventAggregator, ILayerService layerService)
        {
            _eventAggregator = eventAggregator;
            _layerService = layerService;
        }

        public void Start()
        {
            _eventAggregator.GetEvent<ImportFilesEvent>().Subscribe(OnImportFiles, ThreadOption.PublisherThread, true);
        }

        private void OnImportFiles(ImportFilesEventArgs e)
        {
            foreach (var file in e.FileList)
            {
                try
                {
                    Process.Start(new ProcessStartInfo
                    {
                        WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                        FileName = "ImportFile.exe",
                        Arguments = string.Format("\"{0}\" \"{1}\" -s {2}", file, _layerService.MapsFolder, Root.Instance.ActiveSite.Srs.BaseSrs.Srid)
                    })?.Dispose();
                }
                catch (Exception x)
                {
                    Trace.TraceError("Failed to import '{0}': {1}", file, x);
                }
            }
        }
    }
}
