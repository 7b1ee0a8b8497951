/*
 * Edits tree-shaped master data of type T on working copies, which are committed back to the
 * server on request. CopyEntities clones the entities from the shared master data collection,
 * relinks their parents and wraps them in tree view models. The top-level items are kept in
 * _rootCollection and exposed through a sorted, filtered view. Commands and drag and drop change
 * these copies: they add, duplicate, delete unsaved items, enable or disable subtrees and
 * re-parent items. A commit validates names and errors, saves changed entities in successive
 * passes so that parents get ids before their children, then asks for a master data poll and
 * reloads the copies when the answer arrives. ViewLoaded must run before editing starts, and
 * ViewUnloaded offers to commit any unsaved changes.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.PAMS.Server.ViewModel;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    public abstract class TreeEditorViewModelBase<T> : MasterDataEditorViewModelBase, ITreeEditorViewModel
        where T : TreeStructuredEntityBase<T>, new()
    {
        protected readonly IEventAggregator _eventAggregator;
        private readonly ServerRoot _serverRoot;
        /// <summary>
        /// Holds only the top-level view models; deeper items live in each view model's Children.
        /// Roots must be added and removed through _roots so that the view stays in sync.
        /// </summary>
        protected readonly List<TreeStructuredEntityViewModel<T>> _rootCollection = new List<TreeStructuredEntityViewModel<T>>();
        /// <summary>
        /// Sorts roots by entity name. Unless ShowDisabledEntities is set, it hides disabled roots;
        /// this filter only applies to top-level items.
        /// </summary>
        private readonly ListCollectionView _roots;
        protected readonly IndexedObservableCollection<T, long> _masterDataCollection;
        private Window _window;
        protected TreeStructuredEntityViewModel<T> _selectedItem;
        private bool _showDisabledEntities;
        private bool _checkForDuplicateNamesDuringCommit;
        private bool _isDataReady;
        private DateTime _lastMasterDataUpdateTime;

        /// <summary>
        /// Implemented per entity type to build the DTO that CommitEntities sends to the server.
        /// </summary>
        protected abstract global::valtaZo.PAMS.DataAccess.ListEntityBase CreateDto(T entity);

        public TreeEditorViewModelBase(
            IEventAggregator eventAggregator,
            IDataService dataService,
            ServerRoot serverRoot,
            IndexedObservableCollection<T, long> masterDataCollection,
            AccessCode accessCode,
            bool checkForDuplicateNamesDuringCommit = true)
            : base(dataService, serverRoot, accessCode)
        {
            _eventAggregator = eventAggregator;
            _serverRoot = serverRoot;
            _masterDataCollection = masterDataCollection;
            _checkForDuplicateNamesDuringCommit = checkForDuplicateNamesDuringCommit;

            _roots = new ListCollectionView(_rootCollection);
            _roots.SortDescriptions.Add(new SortDescription("Entity.Name", ListSortDirection.Ascending));
            _roots.Filter = o => _showDisabledEntities
                ? true
                : (o as TreeStructuredEntityViewModel<T>).Entity.IsEnabled;

            AddCommand = new DelegateCommand(ExecuteAdd);
            AddChildCommand = new DelegateCommand(ExecuteAddChild, CanExecuteAddChild);
            DuplicateCommand = new DelegateCommand(ExecuteDuplicate, CanExecuteDuplicate);
            DeleteCommand = new DelegateCommand(ExecuteDelete, CanExecuteDelete);
            ToggleEnabledCommand = new DelegateCommand(ExecuteToggleEnabled, CanExecuteToggleEnabled);
            CommitCommand = new DelegateCommand(ExecuteCommit);
            UpdateCommand = new DelegateCommand(ExecuteUpdate);
        }

        #region Private methods
        private void RegisterEventHandlers()
        {
        }

        private void UnregisterEventHandlers()
        {
        }

        private void HandleMasterDataPolled(MasterDataPolledEventArgs e)
        {
            // Unsubscribes on the first poll result, so each update request reloads the copies
            // exactly once.
            _eventAggregator.GetEvent<MasterDataPolledEvent>().Unsubscribe(HandleMasterDataPolled);
            CopyEntities();
            IsDataReady = true;
        }

        /// <summary>
        /// For each enabled, changed item, this collects the path of every other enabled item at
        /// the same level with an equal, case-sensitive name. For example, if root "A" has two
        /// enabled children named "x", one of them changed, "A\x" is listed. If both are changed,
        /// the path is listed twice.
        /// </summary>
        private void ThrowExceptionIfNameDubs()
        {
            var changedViewmodels = ExtensionMethods.PreorderTraversal(_rootCollection)
                .Where(vm => vm.Entity.IsEnabled && vm.Entity.IsChanged);

            var duplicateNames = new List<string>();
            foreach(var viewModel in changedViewmodels)
            {
                // Roots count as siblings of each other; any other item's siblings are its
                // parent's children.
                IList<TreeStructuredEntityViewModel<T>> siblingCollection = _rootCollection;
                if(viewModel.Parent != null)
                    siblingCollection = viewModel.Parent.Children;

                var nameDubs = siblingCollection.Where(vm => vm.Entity.IsEnabled && vm != viewModel && vm.Entity.Name.Equals(viewModel.Entity.Name));
                duplicateNames.AddRange(nameDubs.Select(e => CreateEntityPath(e)));
            }

            if (!duplicateNames.Any())
                return;

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("PAMS Server does not allow two enabled elements");
            sb.AppendLine("at the same location to have the same name.");
            sb.AppendLine("Disable, Relocate or change name of these elements:");
            foreach (string name in duplicateNames)
                sb.AppendLine(name);

            throw new InvalidMasterDataException(sb.ToString());
        }

        private void ThrowExceptionIfEntitiesHasErrors()
        {
            var changedEntities = ExtensionMethods.PreorderTraversal(_rootCollection)
                .Select(vm => vm.Entity)
                .Where(e => e.IsEnabled && e.IsChanged);

            // Only entities that implement IDataErrorInfo are checked, and the first non-empty
            // Error aborts the commit.
            foreach(var idataErrorInfo in changedEntities.OfType<IDataErrorInfo>())
            {
                if (!String.IsNullOrEmpty(idataErrorInfo.Error))
                    throw new InvalidMasterDataException("Entity contains errors: " + idataErrorInfo.Error);
            }
        }

        /// <summary>
        /// Enabling walks upward and enables every ancestor, so an enabled item is never left under
        /// a disabled parent. Children keep their state.
        /// </summary>
        private void RecursivelyEnableEntities(TreeStructuredEntityViewModel<T> leafViewModel)
        {
            leafViewModel.Entity.IsEnabled = true;
            if (leafViewModel.Parent != null)
                RecursivelyEnableEntities(leafViewModel.Parent);
        }

        /// <summary>
        /// Disabling walks downward through every descendant, the mirror rule of
        /// RecursivelyEnableEntities.
        /// </summary>
        protected void RecursivelyDisableEntities(TreeStructuredEntityViewModel<T> rootViewModel)
        {
            rootViewModel.Entity.IsEnabled = false;
            foreach (TreeStructuredEntityViewModel<T> viewModel in rootViewModel.Children)
                RecursivelyDisableEntities(viewModel);
        }

        /// <summary>
        /// Appends the ancestors from the root down, each followed by a backslash.
        /// </summary>
        private void RecursiveCreatePath(TreeStructuredEntityViewModel<T> viewModel, StringBuilder sb)
        {
            if (viewModel.Parent != null)
                RecursiveCreatePath(viewModel.Parent, sb);

            sb.Append(viewModel.Entity.Name);
            sb.Append("\\");
        }

        /// <summary>
        /// For a root "A", a child "B" and a grandchild "C", the result is "A\B\C". A root alone
        /// yields just its name.
        /// </summary>
        private string CreateEntityPath(TreeStructuredEntityViewModel<T> viewModel)
        {
            StringBuilder sb = new StringBuilder();
            if(viewModel.Parent != null)
                RecursiveCreatePath(viewModel.Parent, sb);

            sb.Append(viewModel.Entity.Name);
            return sb.ToString();
        }

        /// <summary>
        /// Sets entity.Parent before the view model is built. A new root goes through the view so
        /// that it is inserted into _rootCollection and made current. Each new item is expanded and
        /// selected.
        /// </summary>
        private void AddEntity(T entity, TreeStructuredEntityViewModel<T> parent)
        {
            if(parent != null)
                entity.Parent = parent.Entity;

            var viewModel = new TreeStructuredEntityViewModel<T>(entity, parent);

            if(parent != null)
                parent.Children.Add(viewModel);
            else
            {
                _roots.AddNewItem(viewModel);
                _roots.CommitNew();
                _roots.MoveCurrentTo(viewModel);
            }

            OnItemAdded(viewModel);
            SelectedItem = viewModel;
        }

        protected virtual void CopyEntities()
        {
            _rootCollection.Clear();
            // Copies each master entity into a fresh T, so that edits never touch the shared
            // collection until a commit and reload.
            var entities = _masterDataCollection.Select(e =>
            {
                T newEntity = new T();
                e.CopyTo(newEntity);
                return newEntity;
            }).ToList();

            // Duplicate ids throw here. Likewise, a parent id missing from the collection throws
            // during the relinking below.
            var entityDictionary = entities.ToDictionary(e => e.Id);

            foreach (var entity in entities)
            {
                if (entity.Parent != null)
                {
                    // IsChanged is saved and restored around the parent swap, so pointing Parent
                    // at the copy is not recorded as an edit.
                    var isChanged = entity.IsChanged;
                    entity.Parent = entityDictionary[entity.Parent.Id];
                    entity.IsChanged = isChanged;
                }
            }

            foreach (var viewModel in TreeStructuredEntityViewModel<T>.BuildTrees(entities))
                _rootCollection.Add(viewModel);
            _roots.Refresh();
            // Records the server's master data timestamp that this copy was taken from.
            this.LastMasterDataUpdateTime = ServerRoot.Instance.LastMasterDataUpdateTime;
        }

        /// <summary>
        /// Disabled items count too, so disabling an item alone is enough to trigger the unload
        /// prompt.
        /// </summary>
        private bool EntitiesHasChanges()
        {
            return ExtensionMethods.PreorderTraversal(_rootCollection)
                .Any(m => m.Entity.IsChanged);
        }

        private void CommitEntities()
        {
            // Periodically mark entities unchanged, so that entities ready for
            // commit can be committed and further reduce the risk of loosing changes.

            while (true)
            {
                // Each pass takes changed entities that are roots or whose parent already has a
                // server id. For example, a new parent P with a new child C: pass one saves P and
                // gives it an id, pass two saves C, and pass three finds nothing and returns. A
                // DTO is created in the same pass, so C's DTO sees P's new id.
                var commitData = ExtensionMethods.PreorderTraversal(_rootCollection)
                    .Select(vm => vm.Entity)
                    .Where(ent => ent.IsChanged && (ent.Parent == null || ent.Parent.Id > 0))
                    .Select(ent => new { Entity = ent, Dto = CreateDto(ent) }).ToArray();

                if (!commitData.Any())
                    return;

                var dtos = commitData.Select(a => a.Dto).ToArray();

                // The DTO objects are read back after this call, so the service's results (id and
                // timestamp) are taken from them.
                this.DataService.CommitEntities(this.ServerRoot.SessionToken, dtos);

                foreach (var item in commitData)
                {
                    item.Entity.Id = item.Dto.Id;
                    item.Entity.UtcLastModified = item.Dto.UtcLastModified ?? EntityBase.UtcMinValue;
                    // Clearing IsChanged removes the entity from the next pass and ends the loop
                    // once everything is saved.
                    item.Entity.IsChanged = false;
                }
            }
        }

        #endregion

        #region Commands
        public DelegateCommand AddCommand { get; private set; }
        public DelegateCommand AddChildCommand { get; private set; }
        public DelegateCommand DuplicateCommand { get; private set; }
        public DelegateCommand DeleteCommand { get; private set; }
        public DelegateCommand ToggleEnabledCommand { get; private set; }
        public DelegateCommand CommitCommand { get; private set; }
        public DelegateCommand UpdateCommand { get; private set; }

        private void ExecuteAdd()
        {
            T newEntity = new T();
            newEntity.Name = "new";
            newEntity.IsEnabled = true;
            AddEntity(newEntity, null);
        }

        private void ExecuteAddChild()
        {
            T newEntity = new T();
            newEntity.Name = "new";
            // A child starts with its parent's enabled state, so a child added under a disabled
            // item is disabled too.
            newEntity.IsEnabled = _selectedItem.Entity.IsEnabled;
            AddEntity(newEntity, _selectedItem);
        }

        private bool CanExecuteAddChild()
        {
            return _selectedItem != null;
        }

        private void ExecuteDuplicate()
        {
            T newEntity = new T();
            _selectedItem.Entity.CopyTo(newEntity);

            // A zero id marks the copy as unsaved: it is inserted on commit and can be deleted.
            // The copy is placed beside the original, under the same parent.
            newEntity.Id = 0;
            newEntity.Name = "Copy of " + newEntity.Name;
            AddEntity(newEntity, _selectedItem.Parent);
        }

        private bool CanExecuteDuplicate()
        {
            return _selectedItem != null;
        }

        private void ExecuteDelete()
        {
            var leaf = _selectedItem;
            // Removing a root through the view also removes it from _rootCollection.
            if (leaf.Parent != null)
                leaf.Parent.Children.Remove(leaf);
            else
                _roots.Remove(leaf);

            OnItemDeleted(leaf);
        }

        private bool CanExecuteDelete()
        {
            // Only items that have never been committed (id 0) can be deleted; saved items can
            // only be disabled.
            return _selectedItem != null && _selectedItem.Entity.Id == 0;
        }

        private void ExecuteToggleEnabled()
        {
            if (_selectedItem.Entity.IsEnabled)
                RecursivelyDisableEntities(_selectedItem);
            else
                RecursivelyEnableEntities(_selectedItem);
        }

        private bool CanExecuteToggleEnabled()
        {
            return _selectedItem != null;
        }

        private void ExecuteUpdate()
        {
            // IsDataReady stays false until HandleMasterDataPolled reloads the copies. The handler
            // is subscribed before the request is published, so a synchronous reply is not missed.
            IsDataReady = false;
            _eventAggregator.GetEvent<MasterDataPolledEvent>().Subscribe(HandleMasterDataPolled);
            _eventAggregator.GetEvent<MasterDataPollRequestEvent>().Publish(new MasterDataPollRequestEventArgs { Sender = this });
        }

        private void ExecuteCommit()
        {
            try
            {
                // Validation runs before anything is sent, so a name or error problem aborts the
                // commit with nothing saved. A later failure can leave earlier passes already
                // committed.
                if (_checkForDuplicateNamesDuringCommit)
                    ThrowExceptionIfNameDubs();
                ThrowExceptionIfEntitiesHasErrors();
                CommitEntities();
                // Reloads from the server after a successful commit, replacing the working copies
                // with the server's state.
                ExecuteUpdate();
            }
            catch (InvalidMasterDataException ex)
            {
                // Validation messages are only shown to the user; any other failure is also
                // published as an error issue, with the full exception text.
                MessageBox.Show(ex.Message, PamsServerConstants.MasterDataEditorWindowHeader);
            }
            catch (Exception ex)
            {
                var issueList = "Failed to commit master data to the server: " + ex.Message;
                _eventAggregator.GetEvent<Infrastructure.ReportIssueEvent>().Publish(new Infrastructure.ReportIssueEventArgs(this, issueList, String.Empty, Infrastructure.IssueLevel.Error, ex.ToString()));
                MessageBox.Show(ex.Message, PamsServerConstants.MasterDataEditorWindowHeader);
            }
        }
        #endregion

        #region Event methods
        protected virtual void OnShowDisabledEntitiesChanged()
        {
            _roots.Refresh();
        }

        protected virtual void OnItemAdded(TreeStructuredEntityViewModel<T> item)
        {
            item.IsExpanded = true;
        }

        protected virtual void OnItemDeleted(TreeStructuredEntityViewModel<T> item) { }

        public virtual void OnItemActivated(object item)
        {
            return;
        }

        /// <summary>
        /// Moves the entity-level IsSelected flag from the old item to the new one; either item may
        /// be null.
        /// </summary>
        protected virtual void OnSelectedItemChanging(TreeStructuredEntityViewModel<T> oldItem, TreeStructuredEntityViewModel<T> newItem)
        {
            if(oldItem != null)
                oldItem.Entity.IsSelected = false;
            if(newItem != null)
                newItem.Entity.IsSelected = true;
        }

        /// <summary>
        /// These commands' CanExecute methods depend on _selectedItem, so they are re-queried after
        /// every selection change.
        /// </summary>
        protected virtual void OnSelectedItemChanged()
        {
            DuplicateCommand.RaiseCanExecuteChanged();
            DeleteCommand.RaiseCanExecuteChanged();
            ToggleEnabledCommand.RaiseCanExecuteChanged();
            AddChildCommand.RaiseCanExecuteChanged();
        }

        public virtual void ViewLoaded(Window window)
        {
            // Kept as the owner window for the unsaved-changes prompt in ViewUnloaded.
            _window = window;
            RegisterEventHandlers();
            CopyEntities();
            IsDataReady = true;
        }

        public virtual void ViewUnloaded()
        {
            UnregisterEventHandlers();

            // The prompt only appears when some item is changed. Declining discards the edits, and
            // no reload follows a commit made here.
            if (EntitiesHasChanges() &&
                MessageBox.Show(_window,
                    "This page contain uncommited changes that will be lost if not commited to the server. Commit changes to the server?",
                    PamsServerConstants.MasterDataEditorWindowHeader,
                    MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                try
                {
                    if (_checkForDuplicateNamesDuringCommit)
                        ThrowExceptionIfNameDubs();
                    ThrowExceptionIfEntitiesHasErrors();
                    CommitEntities();
                }
                catch (Exception ex)
                {
                    var issueList = "Failed to commit master data to the server: " + ex.Message;
                    _eventAggregator.GetEvent<Infrastructure.ReportIssueEvent>().Publish(new Infrastructure.ReportIssueEventArgs(this, issueList, String.Empty, Infrastructure.IssueLevel.Error, ex.ToString()));
                    MessageBox.Show(ex.Message, PamsServerConstants.MasterDataEditorWindowHeader);
                }
            }
        }
        #endregion

        #region DragDrop

        public bool CanDrop(object draggedObject, object target)
        {
            var sourceViewModel = draggedObject as TreeStructuredEntityViewModel<T>;
            // The source must be a tree item and must not be dropped on itself. A target equal to
            // this editor means the root level, which is allowed only for items that are not
            // already roots.
            if (sourceViewModel != null && sourceViewModel != target)
            {
                if (target == this && sourceViewModel.Parent != null)
                    return true;
                else if (target is TreeStructuredEntityViewModel<T>)
                {
                    var destViewModel = target as TreeStructuredEntityViewModel<T>;
                    // Dropping onto one of the item's own descendants is refused, because it would
                    // create a cycle.
                    if (!sourceViewModel.Children.PreorderTraversal().Contains(destViewModel))
                        return true;
                }
            }

            return false;
        }

        public void Drop(object draggedObject, object target)
        {
            var sourceViewModel = draggedObject as TreeStructuredEntityViewModel<T>;
            if (sourceViewModel != null)
            {
                // Root to root (impossible)
                // Root to composite
                if (target == this && sourceViewModel.Parent != null)
                {
                    // The item leaves its parent and joins the view's roots; it keeps its enabled
                    // state.
                    sourceViewModel.Parent.Children.Remove(sourceViewModel);
                    _roots.AddNewItem(sourceViewModel);
                    _roots.CommitNew();
                    sourceViewModel.Parent = null;
                    return;
                }
                // Composite to root
                else if (target is TreeStructuredEntityViewModel<T> && sourceViewModel.Parent == null)
                {
                    var destViewModel = target as TreeStructuredEntityViewModel<T>;
                    _roots.Remove(sourceViewModel);
                    destViewModel.Children.Add(sourceViewModel);
                    sourceViewModel.Parent = destViewModel;
                    // Moving under a disabled item disables the whole moved subtree, keeping the
                    // rule that enabled items never sit under disabled ones.
                    if (!destViewModel.Entity.IsEnabled)
                    {
                        RecursivelyDisableEntities(sourceViewModel);
                    }
                }
                // Composite to composite
                else if (target is TreeStructuredEntityViewModel<T> && sourceViewModel.Parent != null)
                {
                    var destViewModel = target as TreeStructuredEntityViewModel<T>;
                    sourceViewModel.Parent.Children.Remove(sourceViewModel);
                    destViewModel.Children.Add(sourceViewModel);
                    sourceViewModel.Parent = destViewModel;
                    if (!destViewModel.Entity.IsEnabled)
                    {
                        RecursivelyDisableEntities(sourceViewModel);
                    }
                }
            }
        }
        #endregion

        #region Properties
        public ICollectionView Roots { get { return _roots; } }

        /// <summary>
        /// Typed as object for binding. Any value that is not a tree view model is stored as null.
        /// The changing hook sees the old and new values before the field is set, and the changed
        /// hook runs after notification.
        /// </summary>
        public object SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (value != _selectedItem)
                {
                    OnSelectedItemChanging(_selectedItem, value as TreeStructuredEntityViewModel<T>);
                    _selectedItem = value as TreeStructuredEntityViewModel<T>;
                    RaisePropertyChanged("SelectedItem");
                    OnSelectedItemChanged();
                }
            }
        }

        public bool ShowDisabledEntities
        {
            get { return _showDisabledEntities; }
            set
            {
                if (value != _showDisabledEntities)
                {
                    _showDisabledEntities = value;
                    // Refreshes the roots view first, so that the filter sees the new value before
                    // listeners are notified.
                    OnShowDisabledEntitiesChanged();
                    RaisePropertyChanged("ShowDisabledEntities");
                }
            }
        }

        /// <summary>
        /// False while a reload requested by ExecuteUpdate is pending; it is set again after
        /// copying in ViewLoaded and in the poll handler.
        /// </summary>
        public bool IsDataReady
        {
            get { return _isDataReady; }
            set
            {
                if (value != _isDataReady)
                {
                    _isDataReady = value;
                    RaisePropertyChanged("IsDataReady");
                }
            }
        }

        /// <summary>
        /// Set by CopyEntities from ServerRoot.Instance each time the copies are rebuilt.
        /// </summary>
        public DateTime LastMasterDataUpdateTime
        {
            get { return _lastMasterDataUpdateTime; }
            set
            {
                if (value != _lastMasterDataUpdateTime)
                {
                    _lastMasterDataUpdateTime = value;
                    RaisePropertyChanged("LastMasterDataUpdateTime");
                }
            }
        }
        #endregion
    }
}
