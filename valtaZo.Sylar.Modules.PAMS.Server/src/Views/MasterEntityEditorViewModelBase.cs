/*
 * Edits one kind of master entity on copies taken from a shared indexed collection, shown through
 * a list view sorted by name and filtered by enabled state. ViewLoaded hooks current-item tracking
 * and fills the copies, and ViewUnloaded unhooks it and offers to commit pending changes. Commit
 * validates the changed entities, sends them to the data service as DTOs and writes the returned
 * Id and timestamp back. Update requests a master data poll and copies again when the polled event
 * arrives. Add and Duplicate run inside the view's add-new transaction, and a flag stops the
 * current-changed handler from announcing the same entity a second time.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.ViewModel;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// T needs a parameterless constructor because new entities and working copies are both created
    /// with new T().
    /// </summary>
    public abstract class MasterEntityEditorViewModelBase<T> : MasterDataEditorViewModelBase
        where T : MasterEntityBase, new()
    {


        protected readonly IEventAggregator _eventAggregator;
        private readonly IStatusService _statusService;
        private readonly ServerRoot _serverRoot;
        private readonly ListCollectionViewEx _entities;
        /// <summary>
        /// The source collection is only read here, by CopyEntities; edits reach it only through a
        /// commit followed by a poll.
        /// </summary>
        protected readonly IndexedObservableCollection<T, Int64> _masterDataCollection;

        private Window _window;
        private bool _showDisabledEntities;
        private bool isDataReady;
        private DateTime _lastMasterDataUpdateTime;
        /// <summary>
        /// Set only while AddAndCommitNew runs, so _entities_CurrentChanged can tell its own
        /// additions apart from ones made through the view.
        /// </summary>
        private bool _isExecutingAdd;
        /// <summary>
        /// Holds the working copies behind _entities; changes here stay local until CommitEntities
        /// sends them.
        /// </summary>
        protected readonly List<T> _collection = new List<T>();

        public MasterEntityEditorViewModelBase(IEventAggregator eventAggregator, valtaZo.PAMS.DataAccess.IDataService dataService, IStatusService statusService, ServerRoot serverRoot, IndexedObservableCollection<T, Int64> masterDataCollection, AccessCode accessCode)
            : base(dataService, serverRoot, accessCode)
        {
            _eventAggregator = eventAggregator;
            _statusService = statusService;
            _serverRoot = serverRoot;
            _masterDataCollection = masterDataCollection;

            // Create "Entities" list view.
            _entities = new ListCollectionViewEx(_collection);
            _entities.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            // Disabled entities are hidden unless ShowDisabledEntities is set; the filter is
            // applied again on each Refresh.
            _entities.Filter = new Predicate<Object>(o => _showDisabledEntities || (o as MasterEntityBase).IsEnabled);

            AddCommand = new DelegateCommand(ExecuteAdd);
            DuplicateCommand = new DelegateCommand(ExecuteDuplicate, CanExecuteDuplicate);
            DeleteCommand = new DelegateCommand(ExecuteDelete, CanExecuteDelete);
            ToggleEnabledCommand = new DelegateCommand(ExecuteToggleEnabled, CanExecuteToggleEnabled);
            CommitCommand = new DelegateCommand(ExecuteCommit);
            UpdateCommand = new DelegateCommand(ExecuteUpdate);
        }

        /// <summary>
        /// Paired with UnregisterEventHandlers in ViewUnloaded; calling ViewLoaded twice without an
        /// unload would attach the handler twice.
        /// </summary>
        private void RegisterEventHandlers()
        {
            _entities.CurrentChanged += _entities_CurrentChanged;
        }

        private void UnregisterEventHandlers()
        {
            _entities.CurrentChanged -= _entities_CurrentChanged;
        }

        /// <summary>
        /// Only changed, enabled entities are checked, and the first non-empty Error throws, so a
        /// disabled entity with errors is still committed.
        /// </summary>
        private void ThrowExceptionIfEntitiesHasErrors(IEnumerable<T> entities)
        {
            foreach (IDataErrorInfo entityWithErrors in entities.Where(e => e.IsChanged && e.IsEnabled).OfType<IDataErrorInfo>())
            {
                if (!String.IsNullOrEmpty(entityWithErrors.Error))
                    throw new InvalidMasterDataException("Entity contains errors: " + entityWithErrors.Error);
            }
        }

        private void UpdateEntities()
        {
            IsDataReady = false;
            // Subscribes before publishing, so a reply raised during Publish still reaches the
            // handler; the handler unsubscribes itself.
            _eventAggregator.GetEvent<MasterDataPolledEvent>().Subscribe(HandleMasterDataPolled);
            _eventAggregator.GetEvent<MasterDataPollRequestEvent>().Publish(new MasterDataPollRequestEventArgs { Sender = this });
        }

        /// <summary>
        /// Drops all uncommitted edits by replacing every working entity with a fresh copy of the
        /// master collection.
        /// </summary>
        private void CopyEntities()
        {
            _collection.Clear();

            foreach (T entity in _masterDataCollection)
            {
                T copy = new T();
                entity.CopyTo(copy);
                _collection.Add(copy);
            }

            EndAnyTransactionAndRefreshView();

            this.LastMasterDataUpdateTime = valtaZo.Sylar.Modules.PAMS.Server.ServerRoot.Instance.LastMasterDataUpdateTime;
        }

        private bool EntitiesHasChanges()
        {
            return _collection.Any(m => m.IsChanged);
        }

        private void CommitEntities(IEnumerable<T> entities)
        {
            // Each entity is paired with its DTO so the values the service sets can be copied back
            // afterwards.
            var toBeCommitted = entities.Where(ent => ent.IsChanged).Select(ent => new { Entity = ent, Dto = CreateDto(ent) }).ToArray();

            if (!toBeCommitted.Any())
                return;

            var dtos = toBeCommitted.Select(a => a.Dto).ToArray();
            
            // The loop below reads Id and UtcLastModified back from these same DTO objects. If
            // this call throws, no entity is cleared, so all of them stay marked as changed.
            base.DataService.CommitEntities(this.ServerRoot.SessionToken, dtos);

            foreach (var item in toBeCommitted)
            {
                item.Entity.Id = item.Dto.Id;
                item.Entity.UtcLastModified = item.Dto.UtcLastModified ?? MasterEntityBase.UtcMinValue;
                // Clearing the flag keeps the entity out of the next commit and out of the unload
                // prompt.
                item.Entity.IsChanged = false;
            }
        }

        private void ExecuteAdd()
        {
            T entity = new T() { IsEnabled = true };

            AddAndCommitNew(entity);
            _entities.MoveCurrentTo(entity);

            OnNewEntityAdded(entity);
        }

        private void ExecuteDuplicate()
        {
            T entity = new T();
            (Entities.CurrentItem as ListEntityBase).CopyTo(entity);
            entity.Id = 0;

            AddAndCommitNew(entity);
            _entities.MoveCurrentTo(entity);

            OnNewEntityAdded(entity);
        }

        // The CurrentChanged handler leaves an entity added here to the caller, which announces it once.
        private void AddAndCommitNew(T entity)
        {
            _isExecutingAdd = true;
            try
            {
                _entities.AddNewItem(entity);
                // Ending the add transaction at once makes the item an ordinary member, so sorting
                // and filtering apply to it.
                _entities.CommitNew();
            }
            finally
            {
                _isExecutingAdd = false;
            }
        }

        private Boolean CanExecuteDuplicate()
        {
            return _entities.CurrentItem as T != null;
        }

        protected virtual void ExecuteDelete()
        {
            T delItem = _entities.CurrentItem as T;

           if (delItem != null)
            {
                // Pending add or edit transactions are closed first, because ListCollectionView
                // refuses Remove while one is open.
                EndAnyTransactionAndRefreshView();
                _entities.Remove(delItem);
            }
        }

        private Boolean CanExecuteDelete()
        {
            T delItem = _entities.CurrentItem as T;

            // Only entities whose Id is still 0 can be removed; any other entity can only be
            // disabled.
            return delItem != null && delItem.Id == 0;
        }

        private void ExecuteToggleEnabled()
        {
            T current = _entities.CurrentItem as T;
                       
            current.IsEnabled = !current.IsEnabled;
        }

        private Boolean CanExecuteToggleEnabled()
        {
            return (_entities.CurrentItem as T != null);
        }

        private void ExecuteUpdate()
        {
            UpdateEntities();
        }

        /// <summary>
        /// Validation errors are shown as a plain message, while other failures are also reported
        /// as issues. A poll is requested in every case, but the list is copied again only if a
        /// subscription from UpdateEntities is still pending.
        /// </summary>
        private void ExecuteCommit()
        {            
            try
            {
                ThrowExceptionIfEntitiesHasErrors(_collection);
                CommitEntities(_collection);
                EndAnyTransactionAndRefreshView();
            }
            catch (InvalidMasterDataException invalDX)
            {
                MessageBox.Show(invalDX.Message, PamsServerConstants.MasterDataEditorWindowHeader);
            }
            catch (Exception ex)
            {
                _eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this, "Failed to commit master data to the server: " + ex.Message, String.Empty, IssueLevel.Error, ex.ToString()));

                MessageBox.Show(ex.Message, PamsServerConstants.MasterDataEditorWindowHeader);
            }
            finally
            {
                _eventAggregator.GetEvent<MasterDataPollRequestEvent>().Publish(new MasterDataPollRequestEventArgs { Sender = this });                
            }
        }
               
        /// <summary>
        /// ListCollectionView throws on Refresh while an add or edit is open, so both are committed
        /// first.
        /// </summary>
        private void EndAnyTransactionAndRefreshView()
        {
            if (_entities.IsAddingNew)
                _entities.CommitNew();
            if (_entities.IsEditingItem)
                _entities.CommitEdit();

            _entities.Refresh();
        }

        protected virtual void OnShowDisabledEntitiesChanged()
        {
            _entities.Refresh();
        }

        protected abstract valtaZo.PAMS.DataAccess.MasterEntityBase CreateDto(T entity);

        /// <summary>
        /// Called once for each new entity: by Add and Duplicate, or by the CurrentChanged handler
        /// when an item is added through the view itself.
        /// </summary>
        protected virtual void OnNewEntityAdded(T newEntity)
        {
        }        

        public virtual void ViewLoaded(Window window)
        {
            // Kept as the owner of the unsaved-changes prompt in ViewUnloaded.
            _window = window;

            RegisterEventHandlers();
            CopyEntities();

            this.IsDataReady = true; 
        }

        public virtual void ViewUnloaded()
        {
            UnregisterEventHandlers();

            // Answering No discards the changes, because ViewLoaded copies the entities again. On
            // Yes, validation failures are reported like any other error. No poll is requested
            // here.
            if (EntitiesHasChanges())
            {
                if (MessageBox.Show(_window, "This page contain uncommited changes that will be lost if not commited to the server. Commit changes to the server?",
                    PamsServerConstants.MasterDataEditorWindowHeader, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    try
                    {
                        ThrowExceptionIfEntitiesHasErrors(_collection);
                        CommitEntities(_collection);
                    }
                    catch (Exception ex)
                    {
                        _eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this, "Failed to commit master data to the server: " + ex.Message, String.Empty, IssueLevel.Error, ex.ToString()));

                        MessageBox.Show(ex.Message, PamsServerConstants.MasterDataEditorWindowHeader);
                    }
                }                
            }
        }

        private void _entities_CurrentChanged(Object sender, EventArgs e)
        {
            // Skipped while AddAndCommitNew runs, since ExecuteAdd and ExecuteDuplicate call
            // OnNewEntityAdded themselves.
            if (_entities.IsAddingNew && !_isExecutingAdd)
                OnNewEntityAdded(_entities.CurrentAddItem as T);

            // These commands depend on the current item, so their availability is checked again
            // whenever it moves.
            DuplicateCommand.RaiseCanExecuteChanged();
            DeleteCommand.RaiseCanExecuteChanged();
            ToggleEnabledCommand.RaiseCanExecuteChanged();            
        }

        /// <summary>
        /// Works as a one-time reply to UpdateEntities: it unsubscribes, copies the entities again
        /// and marks the data ready.
        /// </summary>
        private void HandleMasterDataPolled(MasterDataPolledEventArgs e)
        {
            _eventAggregator.GetEvent<MasterDataPolledEvent>().Unsubscribe(HandleMasterDataPolled);

            CopyEntities();
            this.IsDataReady = true;
        }
        
        public DelegateCommand AddCommand { get; private set; }

        public DelegateCommand DuplicateCommand { get; private set; }
       
        public DelegateCommand DeleteCommand { get; private set; }

        public DelegateCommand ToggleEnabledCommand { get; private set; }

        public DelegateCommand CommitCommand { get; private set; }

        public DelegateCommand UpdateCommand { get; private set; }

        public IStatusService StatusService { get { return _statusService; } }

        public System.Windows.Data.ListCollectionView Entities { get { return _entities; } }

        public Boolean ShowDisabledEntities
        {
            get { return _showDisabledEntities; }
            set
            {
                if (value != _showDisabledEntities)
                {
                    _showDisabledEntities = value;
                    // The view is refreshed so that the filter, which reads this field, is applied
                    // again.
                    OnShowDisabledEntitiesChanged();
                    RaisePropertyChanged("ShowDisabledEntities");
                }
            }
        }

        public Boolean IsDataReady
        {
            get { return isDataReady; }
            set
            {
                if (value != isDataReady)
                {
                    isDataReady = value;
                    RaisePropertyChanged("IsDataReady");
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
                    RaisePropertyChanged("LastMasterDataUpdateTime");
                }
            }
        }

        /// <summary>
        /// Exposes the same view as Entities through the ICollectionView interface.
        /// </summary>
        public System.ComponentModel.ICollectionView CollectionView => this.Entities;
    }
}
