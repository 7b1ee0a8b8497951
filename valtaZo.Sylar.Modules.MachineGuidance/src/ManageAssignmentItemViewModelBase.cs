/*
 * Base view model for one assigned entity and its assignments, kept in an observable collection
 * with a sorted view over it. Subclasses decide how new assignments are built from the chosen
 * entities and how the view is sorted. The base uploads or deletes through the guidance client and
 * changes the local list only when the client reports success. Every change to the list ends in
 * UpdateView, which recomputes the transfer status, latest completion time and counts, then
 * refreshes the view.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Microsoft.Practices.Prism.ViewModel;

using valtaZo.Sylar.Common;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    public abstract class ManageAssignmentItemViewModelBase<T1, T2> : NotificationObject
        where T1 : GuidanceEntity where T2 : GuidanceEntity
    {
        protected readonly IMachineGuidanceClient _machineGuidanceClient;
        protected ObservableCollection<Assignment> _assignments = new ObservableCollection<Assignment>();
        private T1 _assignedEntity;
        /// <summary>
        /// Sorted view over _assignments, created in the constructor and refreshed by UpdateView
        /// after each change.
        /// </summary>
        private ListCollectionViewEx _assignmentCollection;
        /// <summary>
        /// Cached count, updated only in SetOverallUpdatedDate, so AssignmentsCount reflects the
        /// list as of the last UpdateView.
        /// </summary>
        private int _assignmentCount;

        protected abstract IEnumerable<Assignment> CreateAssignments(IEnumerable<T2> assigning);

        /// <summary>
        /// InitializeSortDescriptions is a virtual call from the base constructor, so the override
        /// runs before the subclass constructor body and can rely only on the view created just
        /// above it.
        /// </summary>
        public ManageAssignmentItemViewModelBase(T1 assignedEntity, IMachineGuidanceClient machineGuidanceClient)
        {
            _machineGuidanceClient = machineGuidanceClient;
            _assignmentCount = 0;
            _assignedEntity = assignedEntity;

            _assignmentCollection = new ListCollectionViewEx(_assignments);

            InitializeSortDescriptions(); 
        }

        /// <summary>
        /// The subclass builds assignments for entities not yet assigned. They are uploaded in one
        /// call and added locally only if the client returns true.
        /// </summary>
        internal async Task SaveAssignmentsForThis_Async(IEnumerable<T2> assigning)
        {
            IEnumerable<Assignment> newAssignments = CreateAssignments(assigning);

            // Nothing is sent when every chosen entity is already assigned and the subclass
            // returns an empty list.
            if (newAssignments.Count() > 0)
            {
                bool success = await _machineGuidanceClient.UploadAssignmentsAsync(newAssignments);

                if (success) 
                    AddAssignments(newAssignments);
            }
        }

        internal void RemoveAssignment(Assignment aToRemove)
        {
            var existingAssignment = GetExistingAssignment(aToRemove);
            if (existingAssignment != null)
                Assignments.Remove(existingAssignment);

            UpdateView();
        }

        /// <summary>
        /// Matches with Equals. SingleOrDefault throws if two equal assignments are present, and
        /// InitialSetAssignments and AddAssignments check here before adding so that they never add
        /// one twice.
        /// </summary>
        private Assignment GetExistingAssignment(Assignment assignment)
        {
            return _assignments.SingleOrDefault(a => a.Equals(assignment));
        }

        /// <summary>
        /// Replaces the whole list with the given assignments, dropping duplicates by Equals and
        /// keeping their statuses as given.
        /// </summary>
        internal void InitialSetAssignments(IEnumerable<Assignment> assignments)
        {
            _assignments.Clear();
            foreach (var ass in assignments)
            {
                if (GetExistingAssignment(ass) == null)
                    _assignments.Add(ass);
            }

            UpdateView();
        }

        private void AddAssignments(IEnumerable<Assignment> newAssignments)
        {
            foreach (var newAss in newAssignments)
            {
                if (GetExistingAssignment(newAss) == null)
                {
                    // Newly uploaded assignments are shown as Pending; ones already present are
                    // left unchanged.
                    newAss.Status = AssignmentStatus.Pending;
                    _assignments.Add(newAss);
                }
            }
            UpdateView();
        }

        /// <summary>
        /// Local entries are removed only after the client confirms the delete. Each removal calls
        /// UpdateView, so deleting n assignments refreshes n times.
        /// </summary>
        internal async Task DeleteAssignmentsAsync(IEnumerable<Assignment> assignments)
        {
            bool success = await _machineGuidanceClient.DeleteAssignmentsAsync(assignments);
            if (success)
            {
                foreach (var ass in assignments)
                {
                    RemoveAssignment(ass);
                }
            }
        }

        protected abstract void InitializeSortDescriptions(); 

        public void UpdateView()
        {
            SetOverallTransferStatus();
            SetOverallUpdatedDate();
            _assignmentCollection.Refresh();
        }

        /// <summary>
        /// Finds the latest UtcCompletedOn among completed assignments and counts them. Example:
        /// completion times {none, t1, t2} with t1 &lt; t2 give OverallUpdatedDate t2,
        /// CompletedCount 2 and AssignmentsCount 3.
        /// </summary>
        private void SetOverallUpdatedDate()
        {
            var updatedDates = _assignments.Select(a => a.UtcCompletedOn).Where(d => d.HasValue); 
            if(updatedDates.Count() > 0)
            {
                OverallUpdatedDate = updatedDates.Max(); 
                CompletedCount = updatedDates.Count();
            }
            else
            {
                OverallUpdatedDate = null; 
                CompletedCount = 0;
            }

            _assignmentCount = _assignments.Count;


            RaisePropertyChanged("OverallUpdatedDate"); 
            RaisePropertyChanged("CompletedCount");
            RaisePropertyChanged("AssignmentsCount"); 
        }

        /// <summary>
        /// Gives Transferring... while any assignment has no completion time, Done when all have
        /// one, and the literal string "Null" for an empty list.
        /// </summary>
        private void SetOverallTransferStatus()
        {
            if (_assignments.Count > 0)
            {
                if (_assignments.Any(a => !a.UtcCompletedOn.HasValue))
                    OverallTransferStatus = "Transferring...";
                else
                    OverallTransferStatus = "Done";
            }
            else
                OverallTransferStatus = "Null";

            RaisePropertyChanged("OverallTransferStatus");
        }

        public ObservableCollection<Assignment> Assignments { get { return _assignments; } }
        public ListCollectionViewEx AssignmentCollection { get { return _assignmentCollection; } }

        public T1 Assigned
        {
            get { return _assignedEntity; }
            // The hook lets subclasses re-announce properties derived from the entity; the base
            // raises nothing itself.
            set { _assignedEntity = value; OnAssignedChanged(); }
        }

        protected virtual void OnAssignedChanged()
        {
        }

        /// <summary>
        /// Plain auto-properties; their change notifications come from the Set methods called by
        /// UpdateView, not from these setters.
        /// </summary>
        public string OverallTransferStatus { get; set; }
        public DateTime? OverallUpdatedDate { get; set; }
        public int CompletedCount { get; set; }
        public int AssignmentsCount
        {
            get
            {
                return _assignmentCount;
            }
            // Writes the cache without notifying; the next UpdateView overwrites it with the real
            // count.
            set
            {
                _assignmentCount = value;
            }
        }
    }
}
