/*
 * Assignment view model for one device, where each assignment links a design file to that device.
 * New assignments are made only for files not yet linked, start as New, and are listed sorted by
 * file name. Two derived properties read the device name to tell "DZ" devices from others.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using valtaZo.Sylar.Common;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    public class ManageAssignmentMachineItemViewModel : ManageAssignmentItemViewModelBase<Device, DesignFile>
    {
        public Device Device { get { return Assigned; } }

        public ManageAssignmentMachineItemViewModel(Device device, IMachineGuidanceClient machineGuidanceClient) 
            : base(device, machineGuidanceClient)
        {
        }

        /// <summary>
        /// True if any of the given files already has an assignment here, compared by file Id
        /// rather than by Equals.
        /// </summary>
        internal bool IsFileAssignmentsExisting(IEnumerable<DesignFile> enumerable)
        {
            return enumerable.Any(d => _assignments.Any(a => a.File.Id == d.Id));
        }

        /// <summary>
        /// Device is just Assigned, so both name-based properties are re-announced when it changes.
        /// </summary>
        protected override void OnAssignedChanged()
        {
            base.OnAssignedChanged();
            RaisePropertyChanged("IsDeviceDozer");
            RaisePropertyChanged("DeviceNamePrefix");
        }

        /// <summary>
        /// Skips files already assigned (matched with Equals), so a repeated selection uploads only
        /// the new files.
        /// </summary>
        protected override IEnumerable<Assignment> CreateAssignments(IEnumerable<DesignFile> assigning)
        {
            var assignments = new List<Assignment>();
            foreach (var file in assigning)
            {
                if (!IsAssigneeInAssignments(file))
                {
                    assignments.Add(GetNewAssignment(file));
                }
            }

            return assignments;
        }

        private Assignment GetNewAssignment(DesignFile assignee)
        {
            return new Assignment(assignee, Assigned) { Status = AssignmentStatus.New};
        }

        private bool IsAssigneeInAssignments(DesignFile assignee)
        {
            return _assignments.Any(a => a.File.Equals(assignee));
        }

        protected override void InitializeSortDescriptions()
        {
            AssignmentCollection.SortDescriptions.Add(new System.ComponentModel.SortDescription("File.FileName", System.ComponentModel.ListSortDirection.Ascending));
        }

        public bool IsDeviceDozer
        {
            get
            {
                // Exact, case-sensitive match on the first two characters of the name.
                return DeviceNamePrefix.Equals("DZ");
            }
        }

        public string DeviceNamePrefix
        {
            get
            {
                // Leading spaces are ignored. A null device or name, or a name shorter than two
                // characters, gives "EX". Example: "  DZ-12" gives "DZ", so IsDeviceDozer is true;
                // "D" gives "EX".
                var name = this.Device?.Name?.TrimStart();
                return name != null && name.Length >= 2 ? name.Substring(0, 2) : "EX";
            }
        }
    }
}
