/*
 * Backs the assignment list for one design file. CreateAssignments turns the selected devices into
 * New assignments, skipping any device the file already has, and the list is sorted by device
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    public class ManageAssignmentProjectItemViewModel : ManageAssignmentItemViewModelBase<DesignFile, Device>
    {
        public ManageAssignmentProjectItemViewModel(DesignFile file, IMachineGuidanceClient machineGuidanceClient) :
            base(file, machineGuidanceClient)
        {
        }
        /// <summary>
        /// True if any of the given devices already has an assignment for this file, matched by
        /// device Id.
        /// </summary>
        internal bool IsDeviceAssignmentsExisting(IEnumerable<Device> enumerable)
        {
            return enumerable.Any(d => _assignments.Any(a => a.Device.Id == d.Id));
        }

        public DesignFile File { get { return Assigned; } }

        /// <summary>
        /// Returns assignments only for devices not yet in _assignments, so an already assigned
        /// device yields nothing.
        /// </summary>
        protected override IEnumerable<Assignment> CreateAssignments(IEnumerable<Device> assigning)
        {
            var assignments = new List<Assignment>();
            foreach (var d in assigning)
                if (!IsAssigneeInAssignments(d))
                    assignments.Add(GetNewAssignment(d));
            return assignments;
        }

        private Assignment GetNewAssignment(Device assignee)
        {
            return new Assignment(Assigned, assignee)
            {
                Status = AssignmentStatus.New,
            };
        }

        private bool IsAssigneeInAssignments(Device assignee)
        {
            // Matches with Device.Equals, whereas IsDeviceAssignmentsExisting compares Ids.
            return _assignments.Any(a => a.Device.Equals(assignee));
        }

        protected override void InitializeSortDescriptions()
        {
            AssignmentCollection.SortDescriptions.Add(new System.ComponentModel.SortDescription("Device.Name", System.ComponentModel.ListSortDirection.Ascending));
        }
    }
}
