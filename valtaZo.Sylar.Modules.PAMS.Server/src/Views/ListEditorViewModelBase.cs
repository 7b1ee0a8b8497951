using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.ViewModel;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	/// <summary>
	/// Provides functionality for working with list editors such as Undo, Commit, Add, Delete etc.
	/// </summary>
	public abstract class ListEditorViewModelBase<T> : MasterDataEditorViewModelBase, IListEditorPresentationModel where T : ListEntityBase, new()
	{
		#region Private and protected fields

		/// <summary>
		/// The event aggregator where we subscribe to events.
		/// </summary>
		protected readonly IEventAggregator _eventAggregator;
		/// <summary>
		/// The global application status service reference.
		/// </summary>
		private readonly IStatusService _statusService;

		private readonly ListCollectionViewEx _entities;
		/// <summary>
		/// The collection of master-data that this view/model provides editing for. Use to upload updated data.
		/// </summary>
		protected readonly IndexedObservableCollection<T, long> _masterDataCollection;

		private System.Windows.Window _window;
		private bool _showDisabledEntities;
		private bool _checkForDuplicateNamesDuringCommit;
		private bool isDataReady;
		private DateTime _lastMasterDataUpdateTime;
		private bool _isExecutingAdd;

		/// <summary>
		/// Creates  a data-transfer object from the entity.
		/// </summary>
		protected abstract valtaZo.PAMS.DataAccess.ListEntityBase CreateDto(T entity);

		/// <summary>
		/// Contains the actual entities to edit.
		/// </summary>
		protected readonly List<T> _collection = new List<T>();

		#endregion

		/// <param name="eventAggregator">The event aggregator used for identifying "commandable" presenters.</param>
		/// <param name="statusService">The status service used for posting status updates. </param>
		/// <param name="dataService">Reference to the PAMS server data service.</param>
		/// <param name="serverRoot">Reference to the global data root.</param>
		/// <param name="masterDataCollection">Reference to the collection with all master data relevant to this viewmodel.</param>
		/// <param name="accessCode">The access code that this viewmodel checks access for when loading.</param>
		/// <param name="checkForDuplicateNamesDuringCommit">Indicates if checks for duplicated names should be performed during commit.</param>
		public ListEditorViewModelBase(IEventAggregator eventAggregator, IStatusService statusService, IDataService dataService, ServerRoot serverRoot, IndexedObservableCollection<T, long> masterDataCollection, AccessCode accessCode, bool checkForDuplicateNamesDuringCommit = true)
			: base(dataService, serverRoot, accessCode)
		{
			_eventAggregator = eventAggregator;
			_statusService = statusService;

			_masterDataCollection = masterDataCollection;

			_checkForDuplicateNamesDuringCommit = checkForDuplicateNamesDuringCommit;

			_entities = new ListCollectionViewEx(_collection);
			_entities.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
			_entities.Filter = o => _showDisabledEntities || (o as ListEntityBase).IsEnabled;

			AddCommand = new DelegateCommand(ExecuteAdd);
			DuplicateCommand = new DelegateCommand(ExecuteDuplicate, CanExecuteDuplicate);
			DeleteCommand = new DelegateCommand(ExecuteDelete, CanExecuteDelete);
			ToggleEnabledCommand = new DelegateCommand(ExecuteToggleEnabled, CanExecuteToggleEnabled);
			CommitCommand = new DelegateCommand(ExecuteCommit);
			UpdateCommand = new DelegateCommand(ExecuteUpdate);
		}

		/// <summary>
		/// Register event-handlers.
		/// </summary>
		private void RegisterEventHandlers()
		{
			_entities.CurrentChanged += _entities_CurrentChanged;

		}

		/// <summary>
		/// Un-register event-handlers.
		/// </summary>
		private void UnregisterEventHandlers()
		{
			_entities.CurrentChanged -= _entities_CurrentChanged;
		}

		/// <summary>
		/// Method for checking that no enabled entity shares the name of another enabled entity.
		/// </summary>
		/// <exception cref="InvalidMasterDataException">Thrown if there are duplicate entity names in the collection</exception>
		protected virtual void ThrowExceptionOnCollectionErrors(IEnumerable<T> entities)
		{
			var changedEnabledEntities = entities.Where(e => e.IsEnabled && e.IsChanged);
			var duplicates = new List<string>();
			foreach (var ent in changedEnabledEntities)
			{
				var conflicts = entities.Where(e => e.IsEnabled && e != ent && e.Name.Equals(ent.Name));
				duplicates.AddRange(conflicts.Select(e => e.Name));
			}

			if (!duplicates.Any()) return;

			var sb = new StringBuilder();
			sb.AppendLine("PAMS Server does not allow two enabled elements to have the same name.");
			sb.AppendLine("Change names or disable these elements:");
			foreach (var entityName in duplicates)
				sb.AppendLine(entityName);

			throw new InvalidMasterDataException(sb.ToString());
		}
		/// <summary>
		/// Method for checking that no entities in the collection has errors.
		/// </summary>
		/// <exception cref="InvalidMasterDataException">Thrown if there are entities with errors.</exception>
		private void ThrowExceptionIfEntitiesHasErrors(IEnumerable<T> entities)
		{
			var changedEntities = entities.Where(e => e.IsChanged && e.IsEnabled);
			foreach (var error in changedEntities.OfType<IDataErrorInfo>())
			{
				if (!string.IsNullOrEmpty(error.Error))
					throw new InvalidMasterDataException("Entity contains errors: " + error.Error);
			}
		}
		/// <summary>
		/// This method update the collection that this viewmodel manages via uploading the en masse request to PAMS Server.
		/// </summary>
		private void UpdateEntities()
		{
			IsDataReady = false;

			_eventAggregator.GetEvent<MasterDataPolledEvent>().Subscribe(HandleMasterDataPolled);
			_eventAggregator.GetEvent<MasterDataPollRequestEvent>().Publish(new MasterDataPollRequestEventArgs() { Sender = this });
		}
		private void HandleMasterDataPolled(MasterDataPolledEventArgs e)
		{
			_eventAggregator.GetEvent<MasterDataPolledEvent>().Unsubscribe(HandleMasterDataPolled);
			CopyEntities();
			IsDataReady = true;
		}

		/// <summary>
		/// Copies entities from ServerRoot/Model-objects to our representation. Does not overwrite entity id.
		/// </summary>
		private void CopyEntities()
		{
			_collection.Clear();
			foreach (var item in _masterDataCollection)
			{
				var copy = new T();
				item.CopyTo(copy);
				_collection.Add(copy);
			}
			_entities.Refresh();
			LastMasterDataUpdateTime = ServerRoot.Instance.LastMasterDataUpdateTime;
		}
		/// <summary>
		/// This method check if any of the entities contain changes, if so, the method in the base class regard the collection
		/// as having some pending changes.
		/// </summary>
		private bool EntitiesHasChanges()
		{
			return _collection.Any(m => m.IsChanged);
		}
		/// <summary>
		/// Performs the submission of changes to the server
		/// </summary>
		/// <param name="entities">The collection of entities that may have been changed.</param>
		private void CommitEntities(IEnumerable<T> entities)
		{
			// ret the ones that have been changed, and convert them to a PAMS server side data transfer object
			var model = entities.Where(ent => ent.IsChanged).Select(ent => new
			{ Entity = ent, Dto = CreateDto(ent)}).ToArray();
			if (!model.Any()) return;

			// format all updates, and transmit them
			var data = model.Select(a => a.Dto).ToArray();
			DataService.CommitEntities(ServerRoot.SessionToken, data);

			// mark all entities that were updated on the server as such
			foreach (var o in model)
			{
				o.Entity.Id = o.Dto.Id;
				o.Entity.UtcLastModified = o.Dto.UtcLastModified ?? EntityBase.UtcMinValue;
				o.Entity.IsChanged = false;
			}
		}
		#region Command handling and implementation of commands
		/// <summary>
		/// Handles adding a new entity to the collection.
		/// </summary>
		private void ExecuteAdd()
		{
			if (_entities.IsEditingItem)
				_entities.CommitEdit();
			var newEntity = new T { Name = "new", IsEnabled = true };
			AddAndCommitNew(newEntity);
			_entities.MoveCurrentTo(newEntity);
			OnNewEntityAdded(newEntity);
		}

		/// <summary>
		/// Executed when the duplicate command is invoked. Will create a copy of the current entity.
		/// </summary>
		private void ExecuteDuplicate()
		{
			var entity = new T();
			(Entities.CurrentItem as ListEntityBase).CopyTo(entity);
			entity.Id = 0;
			entity.Name = "Copy of " + entity.Name;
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
				_entities.CommitNew();
			}
			finally
			{
				_isExecutingAdd = false;
			}
		}

		/// <summary>
		/// Determines if the duplicate command can be invoked.
		/// </summary>
		private bool CanExecuteDuplicate()
		{
			var myEntity = _entities.CurrentItem as T;
			return myEntity != null;
		}

		/// <summary>
		/// Called when the delete command is executed.
		/// </summary>
		protected virtual void ExecuteDelete()
		{
			var entity = _entities.CurrentItem as T;
			if (entity != null)
				_entities.Remove(entity);
		}

		/// <summary>
		/// Method used for determining if the command handler for removing entities can be executed.
		/// </summary>
		/// <returns>True if we can delete an entity.</returns>
		private bool CanExecuteDelete()
		{
			var myEntity = _entities.CurrentItem as T;
			return myEntity != null && myEntity.Id == 0;
		}

		private void ExecuteToggleEnabled()
		{
			var entity = _entities.CurrentItem as T;
			entity.IsEnabled = !entity.IsEnabled;
		}
		private bool CanExecuteToggleEnabled()
		{
			var myEntity = _entities.CurrentItem as T;
			return myEntity != null;
		}

		/// <summary>
		/// Method for updating the collection with changes from the server and repopulating the viewmodel.
		/// </summary>
		private void ExecuteUpdate()
		{
			UpdateEntities();
		}

		/// <summary>
		/// Commits any pending changes for the collection
		/// </summary>
		private void ExecuteCommit()
		{
			try
			{
				if (_checkForDuplicateNamesDuringCommit)
					ThrowExceptionOnCollectionErrors(_collection);

				ThrowExceptionIfEntitiesHasErrors(_collection);
				CommitEntities(_collection);
				if (_entities.IsAddingNew)
					_entities.CommitNew();
				if (_entities.IsEditingItem)
					_entities.CommitEdit();
				_entities.Refresh();
			}
			catch (InvalidMasterDataException ex)
			{
				MessageBox.Show(ex.Message, PamsServerConstants.MasterDataEditorWindowHeader);
			}
			catch (Exception ex)
			{
				_eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this, "Failed to commit master data to the server: " + ex.Message, string.Empty, IssueLevel.Error, ex.ToString()));
				MessageBox.Show("Failed to commit master data to the server: " + ex.Message, PamsServerConstants.MasterDataEditorWindowHeader);
			}
			finally
			{
				_eventAggregator.GetEvent<MasterDataPollRequestEvent>().Publish(new MasterDataPollRequestEventArgs() { Sender = this });
			}
		}

		/// <summary>
		/// Called when the "show disabled entities" property has changed. Base implementation re-filters the collection view.
		/// </summary>
		protected virtual void OnShowDisabledEntitiesChanged()
		{
			_entities.Refresh();
		}

		/// <summary>
		/// Called when a new entity is added to the underlying collection.
		/// </summary>
		protected virtual void OnNewEntityAdded(ListEntityBase newEntity)
		{

		}
		#endregion Command handling and implementation of commands
		#region IListEditorPresentationModel Members

		/// <summary>
		/// Handles view load event. Registers eventhandlers and populates Entities.
		/// </summary>
		public virtual void ViewLoaded(System.Windows.Window window)
		{
			_window = window;
			RegisterEventHandlers();
			CopyEntities();
			IsDataReady = true;
		}
		/// <summary>
		/// Handles view unloaded event.
		/// </summary>
		public virtual void ViewUnloaded()
		{
			UnregisterEventHandlers();
			if (EntitiesHasChanges() && MessageBox.Show(_window, "This page contain uncommited changes that will be lost if not commited to the server. Commit changes to the server?", PamsServerConstants.MasterDataEditorWindowHeader, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
			{
				//do a try-catch to display error message instead of throwing exception if there were errors availabler
				try
				{
					if (_checkForDuplicateNamesDuringCommit)
						ThrowExceptionOnCollectionErrors(_collection);
					ThrowExceptionIfEntitiesHasErrors(_collection);
					CommitEntities(_collection);
				}
				catch (Exception ex)
				{
					_eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this, "Failed to commit master data to the server: " + ex.Message, string.Empty, IssueLevel.Error, ex.ToString()));
					MessageBox.Show(ex.Message, PamsServerConstants.MasterDataEditorWindowHeader);
				}
			}
		}

		private void _entities_CurrentChanged(object sender, EventArgs e)
		{
			if (_entities.IsAddingNew && !_isExecutingAdd)
				OnNewEntityAdded(_entities.CurrentAddItem as T);
			DuplicateCommand.RaiseCanExecuteChanged();
			DeleteCommand.RaiseCanExecuteChanged();
			ToggleEnabledCommand.RaiseCanExecuteChanged();
		}

		public DelegateCommand AddCommand { get; private set; }
		public DelegateCommand DuplicateCommand { get; private set; }
		public DelegateCommand DeleteCommand { get; private set; }
		public DelegateCommand ToggleEnabledCommand { get; private set; }
		public DelegateCommand CommitCommand { get; private set; }
		public DelegateCommand UpdateCommand { get; private set; }


		/// <summary>
		/// Gets the status service being used by this viewmodel.
		/// </summary>
		public IStatusService StatusService
		{
			get { return _statusService; }
		}

		/// <summary>
		/// Gets the collection of entities that the view will bind to.
		/// </summary>
		public ListCollectionView Entities
		{
			get { return _entities; }
		}

		/// <summary>
		/// Toggles between showing/hiding disabled entities in the view. 
		/// </summary>
		public bool ShowDisabledEntities
		{
			get { return _showDisabledEntities; }
			set
			{
				if (value != _showDisabledEntities)
				{
					_showDisabledEntities = value;
					OnShowDisabledEntitiesChanged();
					RaisePropertyChanged("ShowDisabledEntities");
				}
			}
		}

		/// <summary>
		/// Gets a flag indicating if this viewmodel is completely populated with data
		/// 
		/// This is utilized to allow databinding against the presence of values for fields with lookups, following this basic principle:
		/// 
		/// - The viewmode sets his "core data" (the ListCollectionViewEx 'Entities')
		/// - Then the viewmodel gets references (from the navigation controller)
		/// - When these are both set, the viewmodel should recalculate the IsDataReady flag ...
		/// - Thus causing eg. comboboxes to bind against viewmodel items with their ids set.
		/// </summary>
		public bool IsDataReady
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

		/// <summary>
		/// Gets and sets the time when the collection in this viewmodel was populated. 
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

		/// <summary>
		/// Gets a convenient interface-typed version of the ListCollectionView object.
		/// </summary>
		public ICollectionView CollectionView
		{
			get { return Entities; }
		}

		#endregion
	}
}
