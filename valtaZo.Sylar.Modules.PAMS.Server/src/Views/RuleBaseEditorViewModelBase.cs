/*
 * Generic view model for editing a list of master data rules. ViewLoaded copies every master data
 * entity into a private list behind a filtered collection view, so edits touch only those copies
 * until committed. The commands add rows, duplicate rows, delete unsaved rows, toggle IsEnabled,
 * commit and reload. Commit validates changed enabled rows and sends the DTOs built by the
 * subclass's CreateDto to the data service. It then writes the DTOs' Ids and timestamps back and
 * requests a master data poll. Update waits for the poll result before recopying, and ViewUnloaded
 * offers to commit pending changes.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.ViewModel;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    public abstract class RuleBaseEditorViewModelBase<T>
        : MasterDataEditorViewModelBase where T : RuleBase, new()
    {
        #region Private fields

        protected readonly IEventAggregator _eventAggregator;

        private readonly IStatusService _statusService;
        private readonly ServerRoot _serverRoot;
        /// <summary>
        /// The view over _collection. Its filter hides rules whose IsEnabled is false unless
        /// _showDisabledEntities is set.
        /// </summary>
        private readonly ListCollectionViewEx _entities;

        /// <summary>
        /// The shared master data source. Code here only reads it, as the input to CopyEntities.
        /// </summary>
        protected readonly IndexedObservableCollection<T, long> _masterDataCollection;
        /// <summary>
        /// Working copies shown in the editor. CopyEntities replaces their contents, discarding
        /// unsaved edits.
        /// </summary>
        protected readonly List<T> _collection = new List<T>();

        /// <summary>
        /// The window set by ViewLoaded, used as the owner of the unload prompt.
        /// </summary>
        private Window _window;

        private bool _showDisabledEntities;
        private bool isDataReady;
        private DateTime _lastMasterDataUpdateTime;
        /// <summary>
        /// True only inside AddAndCommitNew's try block.
        /// </summary>
        private bool _isExecutingAdd;

        #endregion

        #region Constructor

        public RuleBaseEditorViewModelBase(IEventAggregator eventAggregator, IStatusService statusService, IDataService dataService, ServerRoot serverRoot,
            IndexedObservableCollection<T, long> masterDataCollection)
            : base(dataService, serverRoot, AccessCode.MasterData_Edit)
        {
            _eventAggregator = eventAggregator;
            _statusService = statusService;
            _serverRoot = serverRoot;
            _masterDataCollection = masterDataCollection;

            _entities = new ListCollectionViewEx(_collection);
            _entities.SortDescriptions.Add(new System.ComponentModel.SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending));
            // Example: with ShowDisabledEntities false, a rule with IsEnabled false is filtered
            // out. Items must be RuleBase, or the cast yields null and the filter throws.
            _entities.Filter = o => _showDisabledEntities || (o as RuleBase).IsEnabled;

            AddCommand = new DelegateCommand(ExecuteAdd);
            // The can-execute checks depend on the current item and are re-evaluated in the
            // CurrentChanged handler.
            DuplicateCommand = new DelegateCommand(ExecuteDuplicate, CanExecuteDuplicate);
            DeleteCommand = new DelegateCommand(ExecuteDelete, CanExecuteDelete);
            ToggleEnabledCommand = new DelegateCommand(ExecuteToggleEnabled, CanExecuteToggleEnabled);
            CommitCommand = new DelegateCommand(ExecuteCommit);
            UpdateCommand = new DelegateCommand(ExecuteUpdate);

            // This removes the Name sort added above, so rows appear in copy order.
            Entities.SortDescriptions.Clear();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Registration is paired with UnregisterEventHandlers across ViewLoaded and ViewUnloaded,
        /// so a view loaded repeatedly keeps a single handler.
        /// </summary>
        private void RegisterEventHandlers()
        {
            _entities.CurrentChanged += _entities_CurrentChanged;
        }

        private void UnregisterEventHandlers()
        {
            _entities.CurrentChanged -= _entities_CurrentChanged;
        }

        private void ThrowExceptionIfEntitiesHasErrors(IEnumerable<T> entities)
        {
            // Only rows that are both changed and enabled are checked, so changed disabled rows
            // are committed unvalidated. The first non-empty Error throws before anything is sent.
            foreach (var error in entities.Where(e => e.IsChanged && e.IsEnabled).OfType<System.ComponentModel.IDataErrorInfo>())
            {
                if (!string.IsNullOrEmpty(error.Error))
                {
                    throw new InvalidMasterDataException("Entity contains errors: " + error.Error);
                }
            }
        }

        /// <summary>
        /// Copies are made with new T() and CopyTo, so they are detached from master data. The last
        /// update time is read from ServerRoot.Instance, not from _serverRoot.
        /// </summary>
        private void CopyEntities()
        {
            _collection.Clear();

            foreach (var entity in _masterDataCollection)
            {
                var copy = new T();
                entity.CopyTo(copy);
                _collection.Add(copy);
            }

            EndAnyTransactionAndRefreshView();

            LastMasterDataUpdateTime = Sylar.Modules.PAMS.Server.ServerRoot.Instance.LastMasterDataUpdateTime;
        }

        private bool EntitiesHasChanges()
        {
            return _collection.Any((m) => m.IsChanged);
        }

        private void CommitEntities(IEnumerable<T> entities)
        {
            // Each changed entity is paired with its DTO so values can be copied back after the
            // call. With no changed rows, the method returns without contacting the service.
            var dtoPairs = entities.Where(ent => ent.IsChanged)
                                   .Select(ent => new { Entity = ent, Dto = CreateDto(ent) })
                                   .ToArray();

            if (!dtoPairs.Any())
            {
                return;
            }

            var dtos = dtoPairs.Select(a => a.Dto).ToArray();

            // All DTOs go in one call. If it throws, the loop below is skipped and every row keeps
            // IsChanged, so a later commit retries them.
            DataService.CommitEntities(ServerRoot.SessionToken, dtos);

            foreach (var p in dtoPairs)
            {
                // Id and UtcLastModified are copied from each DTO after the call, and a null
                // timestamp maps to EntityBase.UtcMinValue.
                p.Entity.Id = p.Dto.Id;
                p.Entity.UtcLastModified = p.Dto.UtcLastModified ?? EntityBase.UtcMinValue;
                p.Entity.IsChanged = false;
            }
        }

        #endregion

        #region RuleBaseEditorViewModelBase<T> methods

        private void ExecuteAdd()
        {
            T newEntity = new T();
            // A new rule starts enabled, so the default filter shows it.
            newEntity.IsEnabled = true;

            AddAndCommitNew(newEntity);
            _entities.MoveCurrentTo(newEntity);
            // Because _isExecutingAdd was set during the add, this is the only OnNewEntityAdded
            // call for the row.
            OnNewEntityAdded(newEntity as T);
        }

        private void ExecuteDuplicate()
        {
            T newEntity = new T();
            (Entities.CurrentItem as T).CopyTo(newEntity);
            // Resetting Id to 0 marks the copy as unsaved, which also makes it deletable under
            // CanExecuteDelete.
            newEntity.Id = 0;

            AddAndCommitNew(newEntity);
            _entities.MoveCurrentTo(newEntity);
            OnNewEntityAdded(newEntity as T);
        }

        // The CurrentChanged handler leaves an entity added here to the caller, which announces it once.
        private void AddAndCommitNew(T entity)
        {
            _isExecutingAdd = true;
            try
            {
                // AddNewItem followed by CommitNew completes the add transaction at once, and it
                // moves CurrentChanged while _isExecutingAdd is true.
                _entities.AddNewItem(entity);
                _entities.CommitNew();
            }
            finally
            {
                _isExecutingAdd = false;
            }
        }

        private bool CanExecuteDuplicate()
        {
            return (_entities.CurrentItem as T) != null;
        }

        protected virtual void ExecuteDelete()
        {
            var selectedEntity = _entities.CurrentItem as T;
            if (selectedEntity != null)
            {
                // ListCollectionView rejects Remove during an AddNew or EditItem transaction, so
                // any pending one is committed first.
                EndAnyTransactionAndRefreshView();
                // Removal affects only the local list. The row has Id 0 because of
                // CanExecuteDelete, so nothing on the server is touched.
                _entities.Remove(selectedEntity);
            }
        }

        private bool CanExecuteDelete()
        {
            var selectedEntity = _entities.CurrentItem as T;
            // Only rows not yet saved (Id 0) can be deleted. Saved rules can only be disabled.
            return selectedEntity != null && selectedEntity.Id == 0;
        }

        private void ExecuteToggleEnabled()
        {
            var selectedEntity = _entities.CurrentItem as T;
            // The change stays local until a commit.
            selectedEntity.IsEnabled = !selectedEntity.IsEnabled;
        }

        private bool CanExecuteToggleEnabled()
        {
            return (_entities.CurrentItem as T) != null;
        }

        private void ExecuteUpdate()
        {
            OnUpdateEntities();
        }

        private void OnUpdateEntities()
        {
            IsDataReady = false;

            // The handler subscribes before the request is published, so a reply delivered
            // synchronously is not missed. HandleMasterDataPolled unsubscribes itself after one
            // reply.
            _eventAggregator.GetEvent<MasterDataPolledEvent>().Subscribe(HandleMasterDataPolled);
            _eventAggregator.GetEvent<MasterDataPollRequestEvent>().Publish(new MasterDataPollRequestEventArgs() { Sender = this });
        }

        private void ExecuteCommit()
        {
            try
            {
                ThrowExceptionIfEntitiesHasErrors(_collection);
                CommitEntities(_collection);
                EndAnyTransactionAndRefreshView();
            }
            catch (InvalidMasterDataException ex)
            {
                // A validation error only shows a message. No rows have been sent, because
                // validation runs before CommitEntities.
                MessageBox.Show(ex.Message, PamsServerConstants.MasterDataEditorWindowHeader);
            }
            catch (Exception ex)
            {
                // Other failures, such as service errors, are also reported as an issue at Error
                // level.
                _eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this,
                    "Failed to commit master data to the server: " + ex.Message, string.Empty, IssueLevel.Error, ex.ToString()));
                MessageBox.Show(ex.Message, PamsServerConstants.MasterDataEditorWindowHeader);
            }
            finally
            {
                // A poll is requested even after a failure. Local copies are replaced only if an
                // Update subscription is waiting for the result.
                _eventAggregator.GetEvent<MasterDataPollRequestEvent>().Publish(new MasterDataPollRequestEventArgs() { Sender = this });
            }
        }

        private void EndAnyTransactionAndRefreshView()
        {
            // ListCollectionView throws on Refresh during an AddNew or EditItem transaction, so
            // both are committed first, the add before the edit.
            if (_entities.IsAddingNew)
            {
                _entities.CommitNew();
            }

            if (_entities.IsEditingItem)
            {
                _entities.CommitEdit();
            }

            _entities.Refresh();
        }

        protected virtual void OnShowDisabledEntitiesChanged()
        {
            // Refreshing re-runs the filter with the new _showDisabledEntities value.
            _entities.Refresh();
        }

        /// <summary>
        /// Builds the transfer object sent for one changed entity. CommitEntities reads the DTO's
        /// Id and UtcLastModified after the server call.
        /// </summary>
        protected abstract valtaZo.PAMS.DataAccess.RuleBase CreateDto(T entity);

        #endregion

        #region Event handlers

        private void _entities_CurrentChanged(object sender, EventArgs e)
        {
            // This catches rows added directly by the grid rather than through AddAndCommitNew,
            // announcing each one once.
            if (_entities.IsAddingNew && !_isExecutingAdd)
            {
                OnNewEntityAdded(_entities.CurrentAddItem as T);
            }

            // The three selection-dependent commands re-query their can-execute state.
            DuplicateCommand.RaiseCanExecuteChanged();
            DeleteCommand.RaiseCanExecuteChanged();
            ToggleEnabledCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region MasterDataEditorViewModelBase methods

        /// <summary>
        /// Called when a new <paramref name="newEntity"/> is added to this editor.
        /// </summary>
        /// <param name="newEntity">Entity that is added.</param>
        protected virtual void OnNewEntityAdded(RuleBase newEntity) { }

        public virtual void ViewLoaded(Window window)
        {
            _window = window;

            RegisterEventHandlers();

            // The copy runs after handler registration and before IsDataReady becomes true.
            CopyEntities();
            IsDataReady = true;
        }

        public virtual void ViewUnloaded()
        {
            UnregisterEventHandlers();

            // The prompt appears only if some row has IsChanged. Answering No leaves the edits in
            // the copies until the next CopyEntities discards them.
            if (EntitiesHasChanges() && MessageBox.Show(_window, "This page contain uncommited changes that will be lost if not commited to the server. Commit changes to the server?", PamsServerConstants.MasterDataEditorWindowHeader,
                MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                try
                {
                    // On Yes, the rows are validated and committed. Unlike ExecuteCommit, no poll
                    // follows, and a validation error is reported as an issue too.
                    ThrowExceptionIfEntitiesHasErrors(_collection);
                    CommitEntities(_collection);
                }
                catch (Exception ex)
                {
                    _eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this,
                        "Failed to commit master data to the server: " + ex.Message, string.Empty, IssueLevel.Error, ex.ToString()));
                    MessageBox.Show(ex.Message, PamsServerConstants.MasterDataEditorWindowHeader);
                }
            }
        }

        #endregion

        #region EventHandlers

        private void HandleMasterDataPolled(MasterDataPolledEventArgs e)
        {
            // Unsubscribing first keeps this a one-shot reply to the request made in
            // OnUpdateEntities.
            _eventAggregator.GetEvent<MasterDataPolledEvent>().Unsubscribe(HandleMasterDataPolled);

            // Recopying discards every local edit, including uncommitted ones.
            CopyEntities();
            IsDataReady = true;
        }
        #endregion

        /// <summary>
        /// Command for adding a new rule group.
        /// </summary>
        public DelegateCommand AddCommand { get; private set; }

        /// <summary>
        /// Command for duplicating the selected rule group.
        /// </summary>
        public DelegateCommand DuplicateCommand { get; private set; }

        /// <summary>
        /// Command for deleting the selected rule group.
        /// </summary>
        public DelegateCommand DeleteCommand { get; private set; }

        /// <summary>
        /// Command for toggling the 'IsEnabled' property.
        /// </summary>
        public DelegateCommand ToggleEnabledCommand { get; private set; }

        /// <summary>
        /// Command for committing the changes made to the editor to the server.
        /// </summary>
        public DelegateCommand CommitCommand { get; private set; }

        /// <summary>
        /// Command for updating the view with the latest date, replacing any changes made to the current view.
        /// </summary>
        public DelegateCommand UpdateCommand { get; private set; }

        /// <summary>
        /// Service for reporting BIT statuses.
        /// </summary>
        public IStatusService StatusService { get { return _statusService; } }

        /// <summary>
        /// List of rule groups available, exposed through a view.
        /// </summary>
        public System.Windows.Data.ListCollectionView Entities { get { return _entities; } }

        /// <summary>
        /// Flag that determines whether to show items that is disabled by the user.
        /// </summary>
        public bool ShowDisabledEntities
        {
            get { return _showDisabledEntities; }
            set
            {
                if (value != _showDisabledEntities)
                {
                    _showDisabledEntities = value;

                    // The view is refreshed before listeners hear of the change.
                    OnShowDisabledEntitiesChanged();
                    RaisePropertyChanged(nameof(ShowDisabledEntities));
                }
            }
        }

        /// <summary>
        /// This is false while an Update is waiting for the poll result, and true after ViewLoaded
        /// or the recopy.
        /// </summary>
        public bool IsDataReady
        {
            get { return isDataReady; }
            set
            {
                if (value != isDataReady)
                {
                    isDataReady = value;
                    RaisePropertyChanged(nameof(IsDataReady));
                }
            }
        }

        public DateTime LastMasterDataUpdateTime
        {
            get { return _lastMasterDataUpdateTime; }
            set
            {
                if (value != _lastMasterDataUpdateTime)
                {
                    _lastMasterDataUpdateTime = value;
                    RaisePropertyChanged(nameof(LastMasterDataUpdateTime));
                }
            }
        }

        #region MasterDataEditorViewModelBase methods

        /// <summary>
        /// This exposes the same object as Entities, typed as ICollectionView.
        /// </summary>
        public System.ComponentModel.ICollectionView CollectionView { get { return Entities; } }
        #endregion
    }
}
