/*
 * Holds a device's name, type, last-seen time and the project and surface it currently reports.
 * Equality comes from the Id inherited from GuidanceEntity, so equality ignores all of these
 * fields. CopyTo pushes a newly received snapshot onto the instance already held, so bindings to
 * that instance see the new values.
 */
using iFileManager.Data;
using Microsoft.Practices.Prism.ViewModel;
using System;
using PelleTor;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    public class Device : GuidanceEntity
    {
        private string _name;
        private DeviceType _deviceType;
        private DateTime? _lastVisible;
        private string _currentProjectName;
        private string _currentSurfaceName;
        private DateTime? _currentProjectStartDate;

        public Device(int id) : base(id)
        {
        }

        /// <summary>
        /// Copies every field through the target's setters. Only the last four raise
        /// PropertyChanged, because the Name and DeviceType setters store their value without
        /// notifying.
        /// </summary>
        internal void CopyTo(Device existing)
        {
            existing.Name = _name;
            existing.DeviceType = _deviceType;
            existing.LastVisible = _lastVisible;
            existing.CurrentSurfaceName = _currentSurfaceName;
            existing.CurrentProjectName = _currentProjectName;
            existing.CurrentProjectStartDate = _currentProjectStartDate;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public DeviceType DeviceType
        {
            get { return _deviceType; }
            set { _deviceType = value; }
        }

        public DateTime? LastVisible
        {
            get { return _lastVisible; }
            set { _lastVisible = value; base.RaisePropertyChanged(nameof(LastVisible)); }
        }

        public string CurrentProjectName
        {
            get { return _currentProjectName; }
            set { _currentProjectName = value; base.RaisePropertyChanged(nameof(CurrentProjectName)); }
        }

        public string CurrentSurfaceName
        {
            get { return _currentSurfaceName; }
            set { _currentSurfaceName = value; base.RaisePropertyChanged(nameof(CurrentSurfaceName)); }
        }

        public DateTime? CurrentProjectStartDate
        {
            get { return _currentProjectStartDate; }
            set { _currentProjectStartDate = value; base.RaisePropertyChanged(nameof(CurrentProjectStartDate)); }
        }
    }

}
