using System;
using System.ComponentModel;

namespace valtaZo.Sylar.SiteMap.Infrastructure
{
    public interface ILayerDataImporter
    {
        bool CanImport(string path);


        void ExtractMetadata(string path, MapLayerInfo info);

        /// <summary>
        /// Import layer data from one file into a folder.
        /// </summary>
        /// <param name="path">The file to import from.</param>
        /// <param name="destinationFolder">The folder to store converted and processed artifacts.</param>
        void Import(string path, string destinationFolder);
        string FileType { get; }
        string Filter { get; }
        string LayerType { get; }

    }

    public interface IAsyncLayerDataImporter : ILayerDataImporter
    {
        void ImportAsync(string path, string destinationFolder, object userState);
        void CancelAsync(object userState);
        event EventHandler<ProgressChangedEventArgs> ImportProgressChanged;
        event AsyncCompletedEventHandler ImportCompleted;
    }
}
