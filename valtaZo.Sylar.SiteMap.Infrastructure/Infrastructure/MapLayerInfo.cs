using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml.Serialization;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.SiteMap.Infrastructure
{
    /// <summary>
    /// Describes a map layer imported into a folder of its own: where it came from, its data format
    /// (which picks the presenter), its spatial reference system and bounding box, its bitmap size and
    /// its place in the layer order. It is saved as <see cref="FileName"/> in the layer's folder.
    /// </summary>
    public class MapLayerInfo : INotifyPropertyChanged, IHaveBoundingBox
    {
        public const string FileName = "info.xml";

        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(MapLayerInfo));

        private string _sourcePath;
        private string _format;
        private string _importer;
        private long _srid;
        private int _index;
        private uint _originalBitmapWidth;
        private uint _originalBitmapHeight;
        private long _sourceFileLength;
        private long _size;
        private BoundingBox _boundingBox;
        private bool _applyFilter;
        private DateTime _sourceFileCreationTime;
        private DateTime _sourceFileLastWriteTime;
        private DateTime _dateImported;
        private string _folder;
        private DateTime _folderDateCreated;

        public string SourcePath { get => _sourcePath; set => Set(ref _sourcePath, value); }
        public string Format { get => _format; set => Set(ref _format, value); }
        public string Importer { get => _importer; set => Set(ref _importer, value); }
        public long Srid { get => _srid; set => Set(ref _srid, value); }
        public int Index { get => _index; set => Set(ref _index, value); }
        public uint OriginalBitmapWidth { get => _originalBitmapWidth; set => Set(ref _originalBitmapWidth, value); }
        public uint OriginalBitmapHeight { get => _originalBitmapHeight; set => Set(ref _originalBitmapHeight, value); }
        public long SourceFileLength { get => _sourceFileLength; set => Set(ref _sourceFileLength, value); }

        /// <summary>
        /// Bytes in the layer's folder.
        /// </summary>
        public long Size { get => _size; set => Set(ref _size, value); }

        public BoundingBox BoundingBox { get => _boundingBox; set => Set(ref _boundingBox, value); }
        public bool HasBoundingBox => BoundingBox != null;
        public bool ApplyFilter { get => _applyFilter; set => Set(ref _applyFilter, value); }
        public DateTime SourceFileCreationTime { get => _sourceFileCreationTime; set => Set(ref _sourceFileCreationTime, value); }
        public DateTime SourceFileLastWriteTime { get => _sourceFileLastWriteTime; set => Set(ref _sourceFileLastWriteTime, value); }
        public DateTime DateImported { get => _dateImported; set => Set(ref _dateImported, value); }

        /// <summary>
        /// The layer's folder; set by whoever loads the layer, not saved.
        /// </summary>
        [XmlIgnore]
        public string Folder { get => _folder; set => Set(ref _folder, value); }

        [XmlIgnore]
        public DateTime FolderDateCreated { get => _folderDateCreated; set => Set(ref _folderDateCreated, value); }

        /// <summary>
        /// Saves into the folder, trying again (a tenth of a second later) while the file is in use.
        /// </summary>
        public void SaveWithRetry(string folder, int tries)
        {
            for (var attempt = 1; ; attempt++)
            {
                try
                {
                    using (var stream = File.Create(Path.Combine(folder, FileName)))
                        Serializer.Serialize(stream, this);
                    return;
                }
                catch (IOException) when (attempt < tries)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public static MapLayerInfo Load(string folder)
        {
            using (var stream = File.OpenRead(Path.Combine(folder, FileName)))
                return (MapLayerInfo)Serializer.Deserialize(stream);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
