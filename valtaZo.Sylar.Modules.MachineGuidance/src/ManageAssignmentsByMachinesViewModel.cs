/*
 * View model for the tab that groups assignments by machine. Each Device gets an item view model
 * holding its assignments, and DesignFiles form the list of assignables. The base class owns the
 * collections and their views. This class fills them from the server root model, sets their sort
 * order and reacts to entity changes. Change events are attached in ViewLoaded and detached in
 * ViewUnloaded.
 */
using valtaZo.Sylar.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    public class ManageAssignmentsByMachinesViewModel : ManageAssignmentTabViewModelBase<Device, DesignFile>
    {
        public ManageAssignmentsByMachinesViewModel(Model serverRoot, IMachineGuidanceClient machineGuidanceClient)
            : base(serverRoot, machineGuidanceClient)
        {

        }

        protected override void InitializeSortDescriptions()
        {
            // Assignments are sorted by device name and assignable design files by file name, both
            // ascending.
            _assignmentsCollection.SortDescriptions.Add(new System.ComponentModel.SortDescription("Device.Name", System.ComponentModel.ListSortDirection.Ascending));
            _assignableCollection.SortDescriptions.Add(new System.ComponentModel.SortDescription("FileName", System.ComponentModel.ListSortDirection.Ascending));
        }

        /// <summary>
        /// This method hides the base method rather than overriding it. The subscriptions therefore
        /// happen only when the method is called through this type. ViewUnloaded must be called to
        /// release the handlers, or the server root keeps this object alive.
        /// </summary>
        public new void ViewLoaded()
        {
            base.ViewLoaded();
            _serverRoot.DevicesEntitiesChanged += ServerRoot_DevicesEntitiesChanged;
            _serverRoot.DesignFilesEntitiesChanged += ServerRoot_DesignFilesEntitiesChanged;
        }

        public new void ViewUnloaded()
        {
            base.ViewUnloaded();
            _serverRoot.DevicesEntitiesChanged -= ServerRoot_DevicesEntitiesChanged;
            _serverRoot.DesignFilesEntitiesChanged -= ServerRoot_DesignFilesEntitiesChanged;
        }

        private void ServerRoot_DevicesEntitiesChanged(object sender, EntitiesChangedEventArgs e)
        {
            // "Assignments" is raised after the item view models are updated. The design-file
            // handler below raises "Projects", which is the property that exposes the assignables.
            MainEntitiesChanged(e);
            RaisePropertyChanged("Assignments");
        }

        private void ServerRoot_DesignFilesEntitiesChanged(object sender, EntitiesChangedEventArgs e)
        {
            AssignableEntitiesChanged(e);
            RaisePropertyChanged("Projects");
        }

        protected override void SetAssignmentViews()
        {
            // A device gets a new item view model only if it has none yet, so repeated calls add
            // no duplicates. Devices that have been removed are not dropped here.
            foreach (var d in _serverRoot.Devices)
            {
                if (GetExistingViewModel(d) == null)
                {
                    _assignmentVms.Add(new ManageAssignmentMachineItemViewModel(d, _machineGuidanceClient));
                }
            }
        }

        protected override void SetAssignables()
        {
            // The assignable list is rebuilt from scratch on each call.
            _assignables.Clear();
            foreach (var p in _serverRoot.DesignFiles)
            {
                _assignables.Add(p);
            }
        }

        internal async Task DeleteAssignmentsAsync(IEnumerable<Assignment> assignments)
        {
            // The whole list goes to the view model of the first distinct device. For example,
            // three assignments on one device yield that device, and its view model deletes all
            // three. An empty list makes First throw.
            var assigned = assignments.Select(a => a.Device).Distinct();
            await GetExistingViewModel(assigned.First()).DeleteAssignmentsAsync(assignments);
        }

        protected override ManageAssignmentItemViewModelBase<Device, DesignFile> GetExistingViewModelForAssignment(Assignment a)
        {
            return GetExistingViewModel(a.Device);
        }

        protected override IEnumerable<Assignment> GetExistingAssignments(Device assigned)
        {
            // Matching relies on Device.Equals.
            return _serverRoot.Assignments.Where(a => a.Device.Equals(assigned));
        }

        /// <summary>
        /// The sorted view of the assignable design files.
        /// </summary>
        public ListCollectionViewEx Projects { get { return _assignableCollection; } }
    }
}
