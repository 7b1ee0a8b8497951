/*
 * Base view model for a grid of T entities held in an id-keyed collection, wrapped in an Xceed
 * DataGridCollectionView that both the grid and a GroupingViewModel use. Changes arrive through
 * EntitiesChangedHandler, which upserts, removes or clears entries. Each held entity's
 * PropertyChanged is forwarded as EntityPropertyChanged. ViewLoaded runs the subclass registration
 * hook and increments the reference counter, and ViewUnloaded undoes both, so the two calls are
 * expected to pair.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;

using Xceed.Wpf.DataGrid;

using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Views.Grouping;

namespace valtaZo.Sylar.Modules.PAMS.Server.ViewModels {
	public class DataGridControlViewModel<T> : NotificationObject
		where T : EntityBase {

		protected readonly ServerRoot _serverRoot;
		protected readonly Root _root;
		private readonly ReferenceCounter _referenceCounter;

		private readonly DataGridCollectionView _entityModelView;

		private readonly GroupingViewModel _groupingViewModel;

		/// <summary>
		/// Keyed by Id, so at most one entity per id is held; AddEntity relies on this to merge
		/// updates into the stored instance.
		/// </summary>
		protected readonly IndexedObservableCollection<T, long> _entityCollection =
			new IndexedObservableCollection<T, long>(a => a.Id);

		private readonly IList<PropertyGroupDescription> _groupDescriptions =
			new List<PropertyGroupDescription>();

		private ObservableCollection<GroupByProperty> _groupings = new ObservableCollection<GroupByProperty>();

		public DataGridControlViewModel(ServerRoot serverRoot, Root root, ReferenceCounter referenceCounter) {
			_serverRoot = serverRoot;
			_root = root;
			_referenceCounter = referenceCounter;

			_entityModelView = new DataGridCollectionView(_entityCollection, typeof(T));
			_groupingViewModel = new GroupingViewModel(_entityModelView);
		}

		#region Initializing
		/// <summary>
		/// Registers handlers first and then counts this view model as in use; ViewUnloaded
		/// reverses both in the same order.
		/// </summary>
		public virtual void ViewLoaded() {
			RegisterEventHandlers();
			_referenceCounter.Increment(this);
		}

		public virtual void ViewUnloaded() {
			UnregisterEventHandlers();
			_referenceCounter.Decrement(this);
		}

		public DelegateCommand GroupByNoneCommand { get; private set; }
		#endregion

		#region Event Handling
		protected virtual void RegisterEventHandlers() {

		}
		protected virtual void UnregisterEventHandlers() {

		}

		public event PropertyChangedEventHandler EntityPropertyChanged;

		/// <summary>
		/// Re-raises the event with the sender cast to T, so listeners get null if the source is
		/// not a T.
		/// </summary>
		private void entity_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			PropertyChangedEventHandler handler = EntityPropertyChanged;
			T entity = sender as T;
			if (handler != null) {
				handler(entity, e);
			}
		}

		/// <summary>
		/// The actions are tested independently, and any action other than these three is ignored.
		/// </summary>
		protected void EntitiesChangedHandler(object s, EntitiesChangedEventArgs<T> e) {
			if (e.Action == EntitiesChangedAction.Update) {
				IList<T> entities = e.ChangedItems;
				UpdateEntities(entities);
			}
			if (e.Action == EntitiesChangedAction.Remove) {
				foreach (T a in e.ChangedItems) {
					RemoveEntity(a);
				}
			}
			if (e.Action == EntitiesChangedAction.Clear) {
				ClearSourceEntities();
			}
		}
		#endregion

		#region Source Entities
		protected virtual void UpdateEntities(IList<T> entities) {
			foreach (T entity in entities) {
				AddEntity(entity);
			}
		}
		/// <summary>
		/// For an id already held, the incoming values are copied into the stored object, which
		/// keeps its subscription, and Entities is not raised. Only a new id is subscribed, added
		/// and announced.
		/// </summary>
		protected virtual void AddEntity(T entity) {

			T old;
			if (_entityCollection.TryGetItem(entity.Id, out old)) {
				entity.CopyTo(old);
			} else {
				entity.PropertyChanged += entity_PropertyChanged;
				_entityCollection.Add(entity);
				RaisePropertyChanged("Entities");
			}
		}
		/// <summary>
		/// Unknown ids are ignored; the handler is detached from the passed instance, and then the
		/// stored entry is removed by id.
		/// </summary>
		protected void RemoveEntity(T entity) {
			if (_entityCollection.ContainsKey(entity.Id)) {
				entity.PropertyChanged -= entity_PropertyChanged;
				_entityCollection.Remove(entity.Id);
				RaisePropertyChanged("Entities");
			}
		}
		/// <summary>
		/// Every held entity is detached before clearing, so none keeps forwarding PropertyChanged
		/// afterwards.
		/// </summary>
		protected virtual void ClearSourceEntities() {
			foreach(T entity in _entityCollection) {
				entity.PropertyChanged -= entity_PropertyChanged;
			}
			_entityCollection.Clear();
			RaisePropertyChanged("Entities");
		}

		/// <summary>
		/// Every item must be a T, or Cast throws InvalidCastException once it is enumerated.
		/// </summary>
		public void SetSelectedEntities(IList<object> selectedEntities) {
			SelectionHelper.Select(selectedEntities.Cast<T>(), _entityCollection);
		}

		protected virtual void ResetEntities() {
			ClearSourceEntities();
		}

		public DataGridCollectionView Entities {
			get { return _entityModelView; }
		}

		public GroupingViewModel GroupingViewModel {
			get { return _groupingViewModel; }
		}
		#endregion
	}
}
