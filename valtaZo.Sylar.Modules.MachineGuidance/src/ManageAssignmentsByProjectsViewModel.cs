using valtaZo.Sylar.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    /// <summary>
    /// ViewModel for the <see cref="ManageAssignmentsByProjectsView"/>.
    /// </summary>
    public class ManageAssignmentsByProjectsViewModel : ManageAssignmentTabViewModelBase<DesignFile, Device>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ManageAssignmentsByProjectsViewModel"/> class.
        /// </summary>
        /// <param name="serverRoot"><see cref="Model"/>.</param>
        /// <param name="machineGuidanceClient"><see cref="IMachineGuidanceClient"/>.</param>
        public ManageAssignmentsByProjectsViewModel(Model serverRoot, IMachineGuidanceClient machineGuidanceClient) : base(serverRoot, machineGuidanceClient)
        {
            
        }

        /// <summary>
        /// Initializes the sort descriptions for assigned <see cref="DesignFile"/>s.
        /// </summary>
        protected override void InitializeSortDescriptions()
        {
            _assignmentsCollection.SortDescriptions.Add(new SortDescription("File.FileName", ListSortDirection.Ascending));
            _assignableCollection.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
        }

        /// <summary>
        /// Performs logic in response to the <see cref="ManageAssignmentsTabControl"/>'s view being loaded.
        /// </summary>
        public new void ViewLoaded()
        {
            base.ViewLoaded();
            _serverRoot.DevicesEntitiesChanged += ServerRoot_DevicesEntitiesChanged;
            _serverRoot.DesignFilesEntitiesChanged += ServerRoot_DesignFilesEntitiesChanged;
        }

        /// <summary>
        /// Performs logic in response to the <see cref="ManageAssignmentsTabControl"/>'s view being unloaded.
        /// </summary>
        public new void ViewUnloaded()
        {
            base.ViewUnloaded();
            _serverRoot.DevicesEntitiesChanged -= ServerRoot_DevicesEntitiesChanged;
            _serverRoot.DesignFilesEntitiesChanged -= ServerRoot_DesignFilesEntitiesChanged;
        }

        /// <summary>
        /// Performs logic when the <see cref="DesignFile"/> list in the <see cref="_serverRoot"/>'s cache changes.
        /// </summary>
        private void ServerRoot_DesignFilesEntitiesChanged(object sender, EntitiesChangedEventArgs e)
        {
            MainEntitiesChanged(e);
            RaisePropertyChanged("Assignments");
        }

        /// <summary>
        /// Performs logic when the <see cref="Device"/> list in the <see cref="_serverRoot"/>'s cache changes.
        /// </summary>
        private void ServerRoot_DevicesEntitiesChanged(object sender, EntitiesChangedEventArgs e)
        {
            AssignableEntitiesChanged(e);
            RaisePropertyChanged("Devices");
        }

        /// <summary>
        /// Compiles a list of <see cref="ManageAssignmentProjectItemViewModel"/>s based on the <see cref="DesignFile"/>s in the <see cref="Model.DesignFiles"/> list.
        /// </summary>
        protected override void SetAssignmentViews()
        {
            foreach (var f in _serverRoot.DesignFiles)
            {
                if (GetExistingViewModel(f) == null)
                {
                    var vm = new ManageAssignmentProjectItemViewModel(f, _machineGuidanceClient);
                    _assignmentVms.Add(vm);
                }
            }
        }
        
        /// <summary>
        /// Compiles a list of <see cref="Device"/>s that can be assigned to <see cref="DesignFile"/>s, based on the <see cref="Model.Devices"/> list.
        /// </summary>
        protected override void SetAssignables()
        {
            _assignables.Clear();
            foreach (var d in _serverRoot.Devices)
            {
                if (!_assignables.Any(exd => exd.Id == d.Id))
                {
                    _assignables.Add(d);
                }
            }
        }

        /// <summary>
        /// Deletes assignments asynchronously.
        /// </summary>
        internal async Task DeleteAssignmentsAsync(IEnumerable<Assignment> assignments)
        {
            var assigned = assignments.Select(a => a.File).Distinct();
            await GetExistingViewModel(assigned.First()).DeleteAssignmentsAsync(assignments);
        }

        /// <summary>
        /// Gets an existing <see cref="ManageAssignmentProjectItemViewModel"/> from the <see cref="_assignmentVms"/> list, using the <paramref name="a"/>'s <see cref="Assignment.File"/>.
        /// </summary>
        /// <param name="a">The <see cref="Assignment"/> to find a <see cref="ManageAssignmentProjectItemViewModel"/> for.</param>
        /// <returns>The existing <see cref="ManageAssignmentProjectItemViewModel"/> or null if there isn't one that matches.</returns>
        protected override ManageAssignmentItemViewModelBase<DesignFile, Device> GetExistingViewModelForAssignment(Assignment a)
        {
            return GetExistingViewModel(a.File);
        }

        /// <summary>
        /// Gets <see cref="Assignment"/>s that are already created on the server for the <see cref="DesignFile"/>.
        /// </summary>
        /// <param name="assigned">The <see cref="DesignFile"/> to get existing <see cref="Assignment"/>s for.</param>
        /// <returns>The existing <see cref="Assignment"/>s for the <paramref name="assigned"/> object.</returns>
        protected override IEnumerable<Assignment> GetExistingAssignments(DesignFile assigned)
        {
            return _serverRoot.Assignments.Where(a => a.File.Equals(assigned));
        }

        //BOUND PROPERTIES
        /// <summary>
        /// Gets the <see cref="Device"/> list, pulled from the <see cref="Model.Devices"/> list in the <see cref="_serverRoot"/>, via the <see cref="_assignableCollection"/>.
        /// </summary>
        public ListCollectionViewEx Devices => _assignableCollection;
    }
}
