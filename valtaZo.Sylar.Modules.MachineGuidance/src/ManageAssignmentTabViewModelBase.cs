/*
 * Base view model for a tab that lists one item view model per main entity, along with the
 * entities that can be assigned to them. ViewLoaded subscribes to the model's assignment-change
 * event and rebuilds everything; ViewUnloaded unsubscribes and clears the items, so the two calls
 * must be paired or the handler is added twice. Subclasses build the items, fill the assignables,
 * map assignments to items, and pass entity changes to MainEntitiesChanged and
 * AssignableEntitiesChanged. Assignment changes are applied to the matching items here.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Microsoft.Practices.Prism.ViewModel;

using valtaZo.Sylar.Common;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    public abstract class ManageAssignmentTabViewModelBase<T1, T2> : NotificationObject
        where T1 : GuidanceEntity where T2 : GuidanceEntity
    {
        protected Model _serverRoot;
        protected ObservableCollection<ManageAssignmentItemViewModelBase<T1, T2>> _assignmentVms = new ObservableCollection<ManageAssignmentItemViewModelBase<T1, T2>>();
        protected ObservableCollection<T2> _assignables = new ObservableCollection<T2>();
        protected ListCollectionViewEx _assignmentsCollection;
        protected ListCollectionViewEx _assignableCollection;

        protected IMachineGuidanceClient _machineGuidanceClient;

        public ManageAssignmentTabViewModelBase(Model serverRoot, IMachineGuidanceClient machineGuidanceClient)
        {
            _serverRoot = serverRoot;
            _machineGuidanceClient = machineGuidanceClient;

            _assignmentsCollection = new ListCollectionViewEx(_assignmentVms);
            _assignableCollection = new ListCollectionViewEx(_assignables);

            // Virtual call from the base constructor: the override runs before the subclass
            // constructor body and can use only the two views created above.
            InitializeSortDescriptions(); 
        }

        internal void ViewLoaded()
        {
            _serverRoot.AssignmentEntitiesChanged += ServerRoot_AssignmentEntitiesChanged;

            // Order matters: SetAssignments only visits items already in the list, so the item
            // view models must be built first.
            _assignmentVms.Clear();
            SetAssignmentViews();
            SetAssignments();
            SetAssignables();
        }

        public void ViewUnloaded()
        {
            _serverRoot.AssignmentEntitiesChanged -= ServerRoot_AssignmentEntitiesChanged;
            _assignmentVms.Clear();
        }

        protected abstract void SetAssignmentViews();
        protected abstract void SetAssignables();

        /// <summary>
        /// Update rebuilds the item views through the subclass instead of patching them; Remove
        /// drops only the items for the removed entities.
        /// </summary>
        protected void MainEntitiesChanged(EntitiesChangedEventArgs e)
        {
            if (e.Action == EntitiesChangedAction.Update)
                SetAssignmentViews();
            else if (e.Action == EntitiesChangedAction.Remove)
                RemoveAssignmentViews(e.ChangedItems);
            else if (e.Action == EntitiesChangedAction.Clear)
                _assignmentVms.Clear();

            RaisePropertyChanged("Assignments");
        }

        /// <summary>
        /// Update adds only entities not already listed (matched with Equals), so repeated updates
        /// add no duplicate rows.
        /// </summary>
        protected void AssignableEntitiesChanged(EntitiesChangedEventArgs e)
        {
            if (e.Action == EntitiesChangedAction.Update)
                AddAssignable(e.ChangedItems);
            else if (e.Action == EntitiesChangedAction.Remove)
                RemoveAssignable(e.ChangedItems);
            else if (e.Action == EntitiesChangedAction.Clear)
                _assignables.Clear();
        }

        /// <summary>
        /// Update re-reads every item's assignments from the subclass. Remove touches only the
        /// items that own the removed assignments. Clear empties every item but keeps the items
        /// themselves.
        /// </summary>
        void ServerRoot_AssignmentEntitiesChanged(object sender, EntitiesChangedEventArgs e)
        {
            if (e.Action == EntitiesChangedAction.Update)
                SetAssignments();
            else if(e.Action == EntitiesChangedAction.Remove)
                RemoveAssignments(e.ChangedItems);
            else if (e.Action == EntitiesChangedAction.Clear)
                ClearAssignments();
            
            RaisePropertyChanged("Assignments");
        }

        private void RemoveAssignmentViews(IList<object> changedItems)
        {
            // The foreach cast throws if an entry is not a T1, so only main entities may be passed
            // here.
            foreach (T1 d in changedItems)
            {
                var toRemove = GetExistingViewModel(d);
                if (toRemove != null)
                    _assignmentVms.Remove(toRemove);
            }
        }

        private void AddAssignable(IList<object> changedItems)
        {
            foreach (T2 d in changedItems)
            {
                if (!_assignables.Any(p => p.Equals(d)))
                {
                    _assignables.Add(d);
                }
            }
        }

        private void RemoveAssignable(IList<object> changedItems)
        {
            foreach (T2 d in changedItems)
            {
                // Remove also matches with Equals, so the Any check only skips a call that would
                // find nothing.
                if (_assignables.Any(p => p.Equals(d)))
                {
                    _assignables.Remove(d);
                }
            }
        }

        /// <summary>
        /// InitialSetAssignments replaces each item's list, so this also drops assignments no
        /// longer returned for that entity.
        /// </summary>
        private void SetAssignments()
        {
            foreach (var assVm in _assignmentVms)
            {
                T1 device = assVm.Assigned;
                IEnumerable<Assignment> assignments = GetExistingAssignments(device);
                assVm.InitialSetAssignments(assignments);
            }
        }

        private void RemoveAssignments(IList<object> changedItems)
        {
            foreach (Assignment a in changedItems)
            {
                var vm = GetExistingViewModelForAssignment(a);
                if (vm != null) 
                    vm.RemoveAssignment(a);
            }
        }

        protected abstract ManageAssignmentItemViewModelBase<T1, T2> GetExistingViewModelForAssignment(Assignment a);
        protected abstract IEnumerable<Assignment> GetExistingAssignments(T1 assigned);

        /// <summary>
        /// UpdateView runs per item so that its status and counts fall back to the empty state
        /// ("Null", zero).
        /// </summary>
        private void ClearAssignments()
        {
            foreach (var VM in _assignmentVms)
            {
                VM.Assignments.Clear();
                VM.UpdateView();
            }
        }

        protected abstract void InitializeSortDescriptions(); 

        protected ManageAssignmentItemViewModelBase<T1, T2> GetExistingViewModel(T1 d)
        {
            // SingleOrDefault throws if two items hold entities that are equal.
            return _assignmentVms.SingleOrDefault(vm => vm.Assigned.Equals(d));
        }

        public ListCollectionViewEx Assignments { get { return _assignmentsCollection; } }
    }
}
