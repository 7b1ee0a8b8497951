/*
 * Represents a design file that is either known from the server by id and name or picked from
 * local disk by path, size and timestamps. Once ReadTP3 has loaded it, the class exposes the
 * parsed project, its surfaces as Tin wrappers, its localization and a lazily cached bounding box.
 * The Errors collection drives HasErrors. The extension methods convert points between a spatial
 * reference system and the project's local grid by going through WGS84 and the project
 * localization. They return the input unchanged whenever localization is unavailable or a
 * conversion fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.ViewModel;
using System.IO;
using PelleTor;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using iFileManager.Data;
using System.Windows.Media.Media3D;
using PelleTor.Extensions;
using Project = PelleTor.Project;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Common;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    public class DesignFile : GuidanceEntity, IHaveBoundingBox
    {
        private string _projectName;
        private string _filePath;
        private long _fileSize;
        private DateTime? _utcCreatedDate;
        private DateTime? _utcLastModifiedDate;
        private string _owner;
        private DesignFileStatus _status;
        private Tp3Metadata _metadata;
        private string _localFilePath;
        private Project _project;
        private Localization _localization;
        private BoundingBox _boundingBox;
        private bool _isDeleting;
        private ObservableCollection<string> _errors = new ObservableCollection<string>();
        /// <summary>
        /// ReadTP3 fills this with one wrapper per surface of the loaded project. It is not cleared
        /// there, so each successful read adds to what is already present.
        /// </summary>
        public ObservableCollection<Tin> Tins { get; } = new ObservableCollection<Tin>();
        private bool _showOnMap = true;

        /// <summary>
        /// Used for files known by server id. Path, size, dates and status stay at their defaults.
        /// </summary>
        public DesignFile(int id, string fileName) : base(id)
        {
            FileName = fileName;
            _isDeleting = false;

            // Any change to Errors re-raises HasErrors so that bindings re-evaluate it.
            _errors.CollectionChanged += _errors_CollectionChanged;
        }

        /// <summary>
        /// A local file gets Id 0. The errors handler is hooked before the existence check, so
        /// HasErrors works even for a missing path. If no file exists at the path, the constructor
        /// returns early and leaves FileName null and the other fields at their defaults.
        /// </summary>
        public DesignFile(string filePath) : base(0)
        {
            _errors.CollectionChanged += _errors_CollectionChanged;

            if (!File.Exists(filePath))
                return;

            FileName = Path.GetFileName(filePath);
            _filePath = filePath;
            _fileSize = new FileInfo(filePath).Length;
            // This must follow the assignment of _filePath, because GetUtcLastModifiedDate locates
            // the file through FilePath.
            _utcLastModifiedDate = this.GetUtcLastModifiedDate();
            _status = DesignFileStatus.New;
            _projectName = Path.GetFileNameWithoutExtension(filePath);
            _isDeleting = false;
        }

        public string FileName { get; }

        private void _errors_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.RaisePropertyChanged(nameof(HasErrors));
        }

        /// <summary>
        /// Returns null once the file at FilePath no longer exists. GetLastWriteTimeUtc already
        /// yields a UTC value, so ToUniversalTime leaves it unchanged.
        /// </summary>
        private DateTime? GetUtcLastModifiedDate()
        {
            if(File.Exists(FilePath))
                return File.GetLastWriteTimeUtc(this.FilePath).ToUniversalTime();

            return null;
        }

        private DateTime? GetUtcCreatedDate()
        {
            if (File.Exists(FilePath))
                return File.GetCreationTimeUtc(this.FilePath).ToUniversalTime();
            return null;
        }

        public string ProjectName
        {
            get
            {
                return _projectName;
            }
            set
            {
                if (_projectName != value)
                {
                    _projectName = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(ProjectName)));
                }
            }
        }

        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                if (_filePath != value)
                {
                    _filePath = value;
                }
            }
        }
        
        public long Size
        {
            get
            {
                return _fileSize;
            }
            set
            {
                if (_fileSize != value)
                {
                    _fileSize = value;
                }
            }
        }
        
        public DateTime? UtcCreatedDate
        {
            get
            {
                return _utcCreatedDate;
            }
            set
            {
                if (_utcCreatedDate != value)
                {
                    _utcCreatedDate = value;
                }
            }
        }

        public string Owner
        {
            get 
            { 
                return _owner; 
            }
            set 
            {
                if(_owner != value)
                {
                    _owner = value;
                    base.RaisePropertyChanged(nameof(Owner));
                    }
            }
        }

        public DateTime? UtcLastModifiedDate
        {
            get
            {
                return _utcLastModifiedDate;
            }
            set
            {
                if (_utcLastModifiedDate != value)
                {
                    _utcLastModifiedDate = value;
                    base.RaisePropertyChanged(nameof(UtcLastModifiedDate));
                }
            }
        }

        public DesignFileStatus Status
        {
            get
            {
                return _status;
            }
            set
            {
                if (value != _status)
                {
                    _status = value;
                    base.RaisePropertyChanged(nameof(Status));
                }
            }
        }

        /// <summary>
        /// Accepts only the first non-null value; later assignments and null are ignored. A
        /// non-empty metadata name overwrites the project-name backing field directly, so only
        /// Metadata is announced and not ProjectName.
        /// </summary>
        public Tp3Metadata Metadata
        {
            get { return _metadata; }
            set
            {
                if (_metadata == null && value != null)
                {
                    _metadata = value;
                    if (!string.IsNullOrEmpty(_metadata.Name))
                        _projectName = _metadata.Name;

                    base.RaisePropertyChanged(nameof(Metadata));
                }
            }
        }

        public bool IsDeleting
        {
            get { return _isDeleting; }
            set { _isDeleting = value; base.RaisePropertyChanged(nameof(IsDeleting)); }
        }

        public ObservableCollection<string> Errors
        {
            get { return _errors; }
        }

        public bool HasErrors => Errors.Any();

        public string LocalFilePath
        {
            get { return _localFilePath; }
            private set { if(_localFilePath != value) { _localFilePath = value; base.RaisePropertyChanged(nameof(LocalFilePath)); } }
        }
        
        /// <summary>
        /// Replacing the project drops the cached bounding box so it is recomputed from the new
        /// project. The setter also announces HasBoundingBox and BoundingBox.
        /// </summary>
        public Project Project
        {
            get { return _project; }
            private set { if(_project != value) { _project = value; _boundingBox = null; base.RaisePropertyChanged(nameof(Project)); base.RaisePropertyChanged(nameof(HasBoundingBox)); base.RaisePropertyChanged(nameof(BoundingBox)); } }
        }

        /// <summary>
        /// Fetched from the project on first read and then cached. While the cached value is null
        /// and a project exists, each read asks the project again. Without a loaded project the
        /// result is null.
        /// </summary>
        public Localization Localization
        {
            get
            {
                if (_localization == null && _project != null)
                    _project.TryGetLocalization(out _localization);
                    return _localization;
            }
        }

        public bool HasBoundingBox => _project != null;
        /// <summary>
        /// Computed from the project content on first read and cached until Project changes.
        /// Without a project the result is null.
        /// </summary>
        public BoundingBox BoundingBox
        {
            get
            {
                if(_boundingBox == null && _project!=null)
                    _boundingBox = _project.CalculateContentBoundingBox(true, false);

                return _boundingBox;
            }
        }

        public bool ShowOnMap
        {
            get { return _showOnMap; }
            set
            {
                if (value != _showOnMap)
                {
                    _showOnMap = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(ShowOnMap)));
                }
            }
        }

        /// <summary>
        /// Parses a TP3 file into a new project. On success it records the path, installs the
        /// project and wraps every surface with its display color. On failure it sets Project to
        /// null and throws an ApplicationException carrying the reader's result code.
        /// </summary>
        public void ReadTP3(string path)
        {
            Project project = new Project();
            int result;
            if (project.ReadTP3(path, out result))
            {
                LocalFilePath = path;
                this.Project = project;

                for (ushort i = 0; i < this.Project.NumberOfTins; i++)
                {
                    ushort tinId;
                    PelleTor.Tin tin;
                    uint color;
                    this.Project.TryGetTin(i, out tinId, out tin, out color);
                    // The packed color holds red in the lowest byte, then green, then blue, and
                    // any top byte is ignored. For example, 0x00FF8040 gives r=0x40, g=0x80 and
                    // b=0xFF.
                    var r = (byte)(color & 0xff);
                    var g = (byte)((color >> 8) & 0xff);
                    var b = (byte)((color >> 16) & 0xff);
                    var wpfColor = System.Windows.Media.Color.FromRgb(r, g, b);
                    this.Tins.Add(new Tin(this, tin, wpfColor));
                }
            }
            else
            {
                Project = null;
                throw new ApplicationException(string.Format("Failed to read TP3 data file {0}. Error: {1}", path, result));
            }
        }

        /// <summary>
        /// Requires the same base Id and the same FileName, so files with equal names but different
        /// ids are not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as DesignFile;
            return
                other != null &&
                base.Equals(obj) &&
                FileName == other.FileName;
        }

        public override int GetHashCode()
        {
            var hashCode = -95551359;
            hashCode = hashCode * -1521134295 + base.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(FileName);
            return hashCode;
        }
    }

    public static class DesignFileExtentionMethods
    {
        /// <summary>
        /// Maps a point in the project's local grid to the target SRS. Reverse localization yields
        /// angles in radians, which are converted to degrees before TryConvertFromWgs84; for
        /// example, π/4 becomes 45. The result combines the converted easting and northing with the
        /// localization's vertical output. When there is no project, localization is off or
        /// missing, or the conversion fails, the input point is returned.
        /// </summary>
        public static Point3D ConvertToSrs(this DesignFile project, double x, double y, double z, SpatialReferenceSystemInfo targetSrs)
        {
            if (project.Project != null && project.Project.UsesLocalization && project.Localization != null)
            {
                project.Localization.Reverse(y, x, z, out double projOriginEast, out double projOriginNorth, out double finalOffset);

                if (targetSrs.CoordinateTransformService.TryConvertFromWgs84(
                    projOriginEast * 180.0 / Math.PI, projOriginNorth * 180.0 / Math.PI, targetSrs,
                    out double easting, out double northing))
                {
                    return new Point3D(easting, northing, finalOffset);
                }
            }

            return new Point3D(x, y, z);
        }

        /// <summary>
        /// Reverses ConvertToSrs. It converts the point to WGS84 degrees, turns those into radians
        /// (45 becomes π/4) and runs forward localization, returning east, north and height. When
        /// localization is unusable or the WGS84 conversion fails, the input point comes back
        /// unchanged.
        /// </summary>
        public static Point3D ConvertFromSrs(this DesignFile project, double easting, double northing, double elevation, SpatialReferenceSystemInfo srs)
        {
            if (project.Project != null && project.Project.UsesLocalization && project.Localization != null)
            {
                if (!srs.CoordinateTransformService.TryConvertToWgs84(easting, northing, srs, out double wgs84Latitude, out double wgs84Longitude))
                    return new Point3D(easting, northing, elevation);
                
                double height = elevation;

                project.Localization.Forward(wgs84Latitude / 180.0 * Math.PI, wgs84Longitude / 180.0 * Math.PI, height, out double projOriginNorth, out double projOriginEast, out double projOriginZ);
                
                return new Point3D(projOriginEast, projOriginNorth, projOriginZ);
            }

            return new Point3D(easting, northing, elevation);
        }
    }
}
