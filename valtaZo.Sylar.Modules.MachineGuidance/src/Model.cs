/*
 * Holds the in-memory design files, devices and file-to-device assignments, each indexed by key,
 * along with the file server settings and proxy. Update methods merge incoming items into
 * instances already in the model by key, then raise one entity-changed event per call that lists
 * the affected model instances. Removing a file or device also removes its assignments, so the
 * assignment remove event fires before the file or device remove event. Setting the site settings
 * or the proxy raises PropertyChanged. A site settings change also raises SiteSettingsChanged with
 * the old and new server URLs.
 */
using valtaZo.Sylar.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Windows.Media.Media3D;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    public class Model : INotifyPropertyChanged
    {
        #region Member Fields

        private FileServerSiteSettings _siteSettings;

        private IWebProxy _proxy;

        #endregion Member Fields

        #region ReferenceCounters

        public ReferenceCounter DesignFilesReferenceCounter { get; } = new ReferenceCounter();
        public ReferenceCounter DevicesReferenceCounter { get; } = new ReferenceCounter();
        public ReferenceCounter AssignmentsReferenceCounter { get; } = new ReferenceCounter();
        public ReferenceCounter DesignFileContentReferenceCounter { get; } = new ReferenceCounter();

        #endregion ReferenceCounters

        #region Constructor

        public Model()
        {
            // Each collection finds items through its key selector. Assignments use a tuple of
            // file id and device id, and tuples compare by value, so a file with id 7 on a device
            // with id 3 is always found under the key (7, 3).
            DesignFiles = new IndexedObservableCollection<DesignFile, int>(f => f.Id);
            Devices = new IndexedObservableCollection<Device, int>(d => d.Id);
            // The key reads a.File.Id and a.Device.Id, so an assignment needs both File and Device
            // set before it is added or looked up.
            Assignments = new IndexedObservableCollection<Assignment, Tuple<int, int>>(a => new Tuple<int, int>(a.File.Id, a.Device.Id));

            DesignFilesReferenceCounter = new ReferenceCounter();
            DesignFileContentReferenceCounter = new ReferenceCounter();
            DevicesReferenceCounter = new ReferenceCounter();
            AssignmentsReferenceCounter = new ReferenceCounter();
        }

        #endregion Constructor

        #region SiteSettings

        public FileServerSiteSettings SiteSettings
        {
            get { return _siteSettings; }
            set
            {
                // Events are raised only when a different value is assigned. Assigning the current
                // value again does nothing.
                if (value != _siteSettings)
                {
                    var siteSettingsChangedEventArgs = new SiteSettingsChangedEventArgs();
                    // A null old or new settings object is reported as an empty string rather than
                    // null.
                    siteSettingsChangedEventArgs.OldSite = _siteSettings != null ? _siteSettings.FileServerUrl : "";
                    siteSettingsChangedEventArgs.NewSite = value != null ? value.FileServerUrl : "";

                    // The field is stored before the events are raised, so handlers that read
                    // SiteSettings see the new value.
                    _siteSettings = value;

                    OnSiteSettingsChanged(siteSettingsChangedEventArgs);
                    OnPropertyChanged(new PropertyChangedEventArgs("SiteSettings"));
                }
            }
        }

        public event EventHandler<SiteSettingsChangedEventArgs> SiteSettingsChanged;

        void OnSiteSettingsChanged(SiteSettingsChangedEventArgs e)
        {
            if (null != SiteSettingsChanged)
                SiteSettingsChanged(this, e);
        }

        #endregion SiteSettings

        #region DesignFiles

        public event EventHandler<EntitiesChangedEventArgs> DesignFilesEntitiesChanged;
        public event EventHandler<EntitiesChangedEventArgs> DevicesEntitiesChanged;
        public event EventHandler<EntitiesChangedEventArgs> AssignmentEntitiesChanged;
        public event EventHandler<DesignFileLoadedEventArgs> DesignFileLoaded;

        public IndexedObservableCollection<DesignFile, int> DesignFiles { get; }

        /// <summary>
        /// Adds design files or, if they already exist in the model, updates their data with the provided files.
        /// </summary>
        public void UpdateDesignFiles(IEnumerable<DesignFile> newFiles)
        {
            // Collects the model's instance for each input. When an id already exists, listeners
            // get the existing object rather than the incoming one. An empty input still raises an
            // Update event with no items.
            List<object> addedOrUpdatedFiles = new List<object>();

            foreach (DesignFile file in newFiles)
            {
                addedOrUpdatedFiles.Add(UpdateDesignFile(file));
            }
            OnDesignFileEntitiesChanged(new EntitiesChangedEventArgs(this, EntitiesChangedAction.Update, addedOrUpdatedFiles));
        }

        private DesignFile UpdateDesignFile(DesignFile file)
        {
            DesignFile existing;

            // Copies the listed properties onto the instance already held, so references to it
            // stay valid. Properties not copied here keep their current values.
            if (DesignFiles.TryGetItem(file.Id, out existing))
            {
                existing.Status = file.Status;
                existing.FilePath = file.FilePath;
                existing.Owner = file.Owner;
                existing.ProjectName = file.ProjectName;
                existing.Size = file.Size;
                existing.Metadata = file.Metadata;
                existing.UtcCreatedDate = file.UtcCreatedDate;
                existing.UtcLastModifiedDate = file.UtcLastModifiedDate;
                return existing;
            }
            else
            {
                DesignFiles.Add(file);
                return file;
            }
        }

        /// <summary>
        /// An existing file is returned unchanged, and its name is not updated from fileName.
        /// Unlike UpdateDesignFiles, neither branch raises an entity-changed event.
        /// </summary>
        internal DesignFile GetDesignFileOrAddNew(int id, string fileName)
        {
            DesignFile df;

            if (DesignFiles.TryGetItem(id, out df))
            {
                return df;
            }
            else
            {
                var file = new DesignFile(id, fileName);
                UpdateDesignFile(file);
                return file;
            }
        }

        private void RemoveDesignFile(DesignFile file)
        {
            DesignFiles.Remove(file);
            // ToList finishes the query before any removal, so Assignments is not changed while it
            // is still being enumerated. RemoveAssignments raises a Remove event on every call,
            // even when no assignment matched.
            var assignmentsToRemove = Assignments.Where(a => a.File.Id == file.Id).ToList();
            RemoveAssignments(assignmentsToRemove.Cast<object>());
        }

        public void RemoveDesignFiles(IEnumerable<DesignFile> files)
        {
            List<object> removedItems = new List<object>();
            foreach (DesignFile f in files)
            {
                // Every input is reported as removed, whether or not it was in the model.
                removedItems.Add(f);
                RemoveDesignFile(f);
            }
            OnDesignFileEntitiesChanged(new EntitiesChangedEventArgs(this, EntitiesChangedAction.Remove, removedItems));
        }

        public void ClearDesignFiles()
        {
            // Only the file collection is emptied, and assignments are left in place. The event
            // carries a Clear action with null items.
            DesignFiles.Clear();
            OnDesignFileEntitiesChanged(new EntitiesChangedEventArgs(this, EntitiesChangedAction.Clear, null));
        }

        private void OnDesignFileEntitiesChanged(EntitiesChangedEventArgs eventArgs)
        {
            DesignFilesEntitiesChanged?.Invoke(this, eventArgs);
        }

        internal void RaiseDesignFileLoaded(DesignFile designFile)
        {
            // Handlers run on the calling thread before this method returns.
            DesignFileLoaded?.Invoke(this, new DesignFileLoadedEventArgs() { DesignFile = designFile });
        }

        #endregion DesignFiles

        #region Devices

        public IndexedObservableCollection<Device, int> Devices { get; }

        /// <summary>
        /// Adds devices or, if they already exist in the model, updates their data with the provided data.
        /// </summary>
        public void UpdateDevices(List<Device> newDevices)
        {
            List<object> addedOrUpdatedDevices = new List<object>();

            foreach (Device device in newDevices)
            {
                addedOrUpdatedDevices.Add(UpdateDevice(device));
            }
            OnDevicesEntitiesChanged(new EntitiesChangedEventArgs(this, EntitiesChangedAction.Update, addedOrUpdatedDevices));
        }
 
        /// <summary>
        /// device.CopyTo(existing) writes the incoming data onto the held instance, and that
        /// instance is returned so the event lists the model's own object.
        /// </summary>
        private Device UpdateDevice(Device device)
        {
            Device existing;

            if (Devices.TryGetItem(device.Id, out existing))
            {
                device.CopyTo(existing);
                return existing;
            }
            else
            {
                Devices.Add(device);
                return device;
            }
        }

        private void RemoveDevice(Device device)
        {
            Devices.Remove(device);
            // As with design files, ToList finishes the query before removal, and one assignment
            // Remove event is raised for each device, even when no assignment matched.
            var assignmentsToRemove = Assignments.Where(a => a.Device.Id == device.Id).ToList();
            RemoveAssignments(assignmentsToRemove.Cast<object>());
        }

        public void RemoveDevices(IEnumerable<Device> devices)
        {
            List<object> removedItems = new List<object>();
            foreach (Device d in devices)
            {
                removedItems.Add(d);
                RemoveDevice(d);
            }
            OnDevicesEntitiesChanged(new EntitiesChangedEventArgs(this, EntitiesChangedAction.Remove, removedItems));
        }

        /// <summary>
        /// An existing device is returned with its current name, and name applies only to a newly
        /// created device. Neither branch raises DevicesEntitiesChanged.
        /// </summary>
        internal Device GetDeviceOrAddNew(int id, string name)
        {
            Device device;
            if (Devices.TryGetItem(id, out device))
            {
                return device;
            }
            else
            {
                var newDevice = new Device(id) { Name = name };
                UpdateDevice(newDevice);
                return newDevice;
            }
        }

        public void ClearDevices()
        {
            // Assignments that reference the cleared devices stay in the Assignments collection.
            Devices.Clear();
            OnDevicesEntitiesChanged(new EntitiesChangedEventArgs(this, EntitiesChangedAction.Clear, null));
        }

        private void OnDevicesEntitiesChanged(EntitiesChangedEventArgs eventArgs)
        {
            DevicesEntitiesChanged?.Invoke(this, eventArgs);
        }
        #endregion Devices

        #region Assignment

        public IndexedObservableCollection<Assignment, Tuple<int, int>> Assignments { get; }

        /// <summary>
        /// Matching uses the file id and device id pair. If (7, 3) already exists, an incoming
        /// assignment for file 7 and device 3 is copied onto it. An incoming (7, 4) is added as a
        /// new entry. One Update event is raised per call.
        /// </summary>
        public void UpdateAssignments(List<Assignment> assignments)
        {
            List<object> addedOrUpdatedAssignments = new List<object>();

            foreach (var assignment in assignments)
            {
                if (Assignments.TryGetItem(new Tuple<int, int>(assignment.File.Id, assignment.Device.Id), out Assignment existing))
                {
                    assignment.CopyTo(existing);
                    addedOrUpdatedAssignments.Add(existing);
                }
                else
                {
                    Assignments.Add(assignment);
                    addedOrUpdatedAssignments.Add(assignment);
                }
            }
            OnAssignmentEntitiesChanged(new EntitiesChangedEventArgs(this, EntitiesChangedAction.Update, addedOrUpdatedAssignments));
        }

        /// <summary>
        /// Accepts plain objects, which lets the cascading removals pass their query results
        /// directly. Each input is listed in the Remove event in the order given.
        /// </summary>
        public void RemoveAssignments(IEnumerable<object> assignments)
        {
            List<object> removedItems = new List<object>();
            foreach (var assignment in assignments)
            {
                Assignments.Remove(assignment as Assignment);
                removedItems.Add(assignment);
            }
            OnAssignmentEntitiesChanged(new EntitiesChangedEventArgs(this, EntitiesChangedAction.Remove, removedItems));
        }

        public void ClearAssignments()
        {
            // Design files and devices are not affected, and the event carries a Clear action with
            // null items.
            Assignments.Clear();
            OnAssignmentEntitiesChanged(new EntitiesChangedEventArgs(this, EntitiesChangedAction.Clear, null));
        }

        private void OnAssignmentEntitiesChanged(EntitiesChangedEventArgs eventArgs)
        {
            AssignmentEntitiesChanged?.Invoke(this, eventArgs);
        }

        #endregion Assignment

        #region Error

        /// <summary>
        /// Only code inside this assembly can set LastError, and nothing in this class assigns it.
        /// </summary>
        public Exception LastError { get; internal set; }

        #endregion Error

        #region Proxy

        public IWebProxy Proxy
        {
            get { return _proxy; }
            set
            {
                // As with SiteSettings, only a different value raises PropertyChanged.
                if (value != _proxy)
                {
                    _proxy = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Proxy"));
                }
            }
        }

        #endregion Proxy

        /// <summary>
        /// Reads SiteSettings directly, so SiteSettings must be set before this is read. A null or
        /// empty URL counts as not configured.
        /// </summary>
        public bool IsFileServerConfigured => !string.IsNullOrEmpty(SiteSettings.FileServerUrl);

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called only for the SiteSettings and Proxy properties. Changes to the collections are
        /// reported through the entity-changed events instead.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

        #endregion INotifyPropertyChanged
    }
}
