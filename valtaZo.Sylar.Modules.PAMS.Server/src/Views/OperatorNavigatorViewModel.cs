/*
 * Keeps one OperatorViewModel per operator, each holding the operator's status records from
 * TimedStatusHistory that count as active, and exposes them through a sorted view. ViewLoaded
 * subscribes to replay time, operator and history changes, takes a reference on the history
 * counter, prunes records that stopped being active and fills the collection; ViewUnloaded
 * releases the reference and the subscriptions. While loaded, each event handler adds or removes
 * records through the same IsActive test, so the lists follow both live updates and replay time.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	class OperatorNavigatorViewModel : NotificationObject
	{
		/// <summary>
		/// Sorted view over _operatorCollection, handed out as the Operators property the view
		/// binds to.
		/// </summary>
		readonly ListCollectionViewEx _operators;
		/// <summary>
		/// Keyed by Operator, so GetOrNew returns the existing view model for an operator and
		/// creates one only the first time, keeping one entry per operator.
		/// </summary>
		readonly IndexedObservableCollection<OperatorViewModel, Operator> _operatorCollection =
			new IndexedObservableCollection<OperatorViewModel, Operator>(vm => vm.Operator);
		bool _sortByAscending = true;
		bool _sortByOperator = true;

		public OperatorNavigatorViewModel()
		{
			_operators = new ListCollectionViewEx(_operatorCollection);
			SetOperatorsSortDescriptions();
		}

		void RegisterEventHandlers()
		{
			valtaZo.Sylar.Infrastructure.Root.Instance.ReplayTimeChanged += Instance_DisplayTimeChanged;
			ServerRoot.Instance.MasterData.Operators.CollectionChanged += Operators_CollectionChanged;
			ServerRoot.Instance.TimedStatusHistory.CollectionChanged += TimedStatusHistory_CollectionChanged;
			foreach (var operatorTimedStatusRecord in ServerRoot.Instance.TimedStatusHistory.OfType<OperatorTimedStatusRecord>())
			{
				operatorTimedStatusRecord.PropertyChanged += operatorTimedStatusRecord_PropertyChanged;
			}
		}

		void UnregisterEventHandlers()
		{
			valtaZo.Sylar.Infrastructure.Root.Instance.ReplayTimeChanged -= Instance_DisplayTimeChanged;
			ServerRoot.Instance.MasterData.Operators.CollectionChanged -= Operators_CollectionChanged;
			ServerRoot.Instance.TimedStatusHistory.CollectionChanged -= TimedStatusHistory_CollectionChanged;
			foreach (var operatorTimedStatusRecord in ServerRoot.Instance.TimedStatusHistory.OfType<OperatorTimedStatusRecord>())
			{
				operatorTimedStatusRecord.PropertyChanged -= operatorTimedStatusRecord_PropertyChanged;
			}
		}

		/// <summary>
		/// Decides whether a record counts at the current display time. A disabled record never
		/// does. In live mode a set IsActive flag wins; otherwise a record counts if it ended less
		/// than 10 minutes ago, so one ending at 12:00 counts at 12:07 but not at 12:15, and a null
		/// end counts as inactive. In replay the record must span the replay time, start inclusive
		/// and end exclusive.
		/// </summary>
		bool IsActive(OperatorTimedStatusRecord operatorTimedStatusRecord)
		{
			if (!operatorTimedStatusRecord.IsEnabled)
			{
				return false;
			}

			if (valtaZo.Sylar.Infrastructure.Root.Instance.TimeMode == valtaZo.Sylar.Infrastructure.TimeMode.Present)
			{
				// In real-time we cannot use the end time to determine the activity of a record,
				// because the end time of most records will be unknown (null as we cannot query for any future status records).
				// Instead, we look at the IsActive flag instead, or any status records that ended less than, say, 10 minutes ago.

				if (operatorTimedStatusRecord.IsActive != null)
				{
					return operatorTimedStatusRecord.IsActive.Value;
				}
				var now = Root.UtcNow;
				var timeSinceEnded = now - operatorTimedStatusRecord.UtcEnd;
				var maxTimeSinceEnded = TimeSpan.FromMinutes(10);
				if (timeSinceEnded == null)
				{
					return false;
				}
				else
				{
					return timeSinceEnded.Value < maxTimeSinceEnded;
				}
			}
			else
			{
				// A null UtcEnd makes the lifted comparison false, so a record with an unknown end
				// never counts during replay.
				return
					operatorTimedStatusRecord.UtcStart <= Root.Instance.UtcReplayTime &&
					operatorTimedStatusRecord.UtcEnd > Root.Instance.UtcReplayTime;
			}
		}

		/// <summary>
		/// Removes records that no longer pass IsActive. ToArray snapshots the query first, because
		/// removing from the collection the query is still enumerating would throw.
		/// </summary>
		void PruneOperatorRecords()
		{
			foreach (var operatorViewModel in _operatorCollection)
			{
				var prunableRecords =
					from operatorTimedStatusRecord in operatorViewModel.ActiveOperatorTimedStatusRecords
					where !IsActive(operatorTimedStatusRecord)
					select operatorTimedStatusRecord;
				foreach (var prunableRecord in prunableRecords.ToArray())
				{
					operatorViewModel.ActiveOperatorTimedStatusRecords.Remove(prunableRecord);
				}
			}
		}

		/// <summary>
		/// Only adds: records that pass IsActive and aren't listed yet are attached to their
		/// operator's view model, which is created if missing whatever the operator's IsEnabled
		/// flag. Removal is left to PruneOperatorRecords, which callers run first. Records without
		/// an Entity are skipped.
		/// </summary>
		void UpdateOperatorRecords()
		{
			foreach (var operatorTimedStatusRecord in ServerRoot.Instance.TimedStatusHistory.OfType<OperatorTimedStatusRecord>())
			{
				if (operatorTimedStatusRecord.Entity != null)
				{
					var operatorViewModel = _operatorCollection.GetOrNew(
						operatorTimedStatusRecord.Entity,
						o => new OperatorViewModel(o));
					if (IsActive(operatorTimedStatusRecord))
					{
						if (!operatorViewModel.ActiveOperatorTimedStatusRecords.Contains(operatorTimedStatusRecord))
						{
							operatorViewModel.ActiveOperatorTimedStatusRecords.Add(operatorTimedStatusRecord);
						}
					}
				}
			}
		}

		/// <summary>
		/// Clearing first leaves exactly one sort key: the operator name, or the device name of the
		/// first active record, in the chosen direction.
		/// </summary>
		void SetOperatorsSortDescriptions()
		{
			_operators.SortDescriptions.Clear();
			if (SortByOperator)
			{
				_operators.SortDescriptions.Add(new SortDescription("Operator.Name", SortByAscending ?
					ListSortDirection.Ascending : ListSortDirection.Descending));
			}
			else
			{
				_operators.SortDescriptions.Add(new SortDescription("FirstActiveOperatorTimedStatusRecord.Device.Name", SortByAscending ?
					ListSortDirection.Ascending : ListSortDirection.Descending));
			}
		}

		protected virtual void OnSortByOperatorChanged()
		{
			SetOperatorsSortDescriptions();
		}

		protected virtual void OnSortByAscendingChanged()
		{
			SetOperatorsSortDescriptions();
		}

		/// <summary>
		/// Handlers are registered before the initial fill. Pruning runs first because the
		/// collection survives between loads and may still hold records that stopped being active
		/// while the view was unloaded. Only enabled operators are added up front; operators
		/// reached through records are added by UpdateOperatorRecords.
		/// </summary>
		public void ViewLoaded()
		{
			RegisterEventHandlers();

			ServerRoot.Instance.TimedStatusHistoryReferenceCounter.Increment(this);
			PruneOperatorRecords();

			foreach (var @operator in ServerRoot.Instance.MasterData.Operators.Where(o => o.IsEnabled))
			{
				_operatorCollection.GetOrNew(@operator, o => new OperatorViewModel(o));
			}

			UpdateOperatorRecords();
		}

		/// <summary>
		/// Undoes ViewLoaded's counter increment and subscriptions; the view models and their lists
		/// are kept for the next load.
		/// </summary>
		public void ViewUnloaded()
		{
			ServerRoot.Instance.TimedStatusHistoryReferenceCounter.Decrement(this);
			UnregisterEventHandlers();
		}

		/// <summary>
		/// Hooked to ReplayTimeChanged: moving the time can both end and start records, so it
		/// prunes and then re-adds.
		/// </summary>
		void Instance_DisplayTimeChanged(object sender, EventArgs e)
		{
			PruneOperatorRecords();
			UpdateOperatorRecords();
		}

		/// <summary>
		/// New operators get a view model only if enabled, and removed ones are dropped from the
		/// index. A Reset carries no item lists, so it clears the whole collection.
		/// </summary>
		void Operators_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems != null)
			{
				foreach (var @operator in e.NewItems.Cast<Operator>().Where(o => o.IsEnabled))
				{
					_operatorCollection.GetOrNew(@operator, o => new OperatorViewModel(o));
				}
			}
			if (e.OldItems != null)
			{
				foreach (var @operator in e.OldItems.Cast<Operator>())
				{
					OperatorViewModel operatorViewModel;
					if (_operatorCollection.TryGetItem(@operator, out operatorViewModel))
					{
						// Forget about this operator, because from now on it can't be used anymore.
						_operatorCollection.Remove(@operator);
					}
				}
			}
			if (e.Action == NotifyCollectionChangedAction.Reset)
			{
				_operatorCollection.Clear();
			}
		}

		/// <summary>
		/// Added and removed records are handled one by one only in live mode, including attaching
		/// or detaching the per-record PropertyChanged handler. In replay, history changes are not
		/// processed here, except for Reset, which empties every operator's active list in either
		/// mode.
		/// </summary>
		void TimedStatusHistory_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (Root.Instance.TimeMode == valtaZo.Sylar.Infrastructure.TimeMode.Present)
			{
				if (e.NewItems != null)
				{
					foreach (var operatorTimedStatusRecord in e.NewItems.OfType<OperatorTimedStatusRecord>())
					{
						if (IsActive(operatorTimedStatusRecord))
						{
							if (operatorTimedStatusRecord.Entity != null)
							{
								// GetOrNew creates the view model for an operator seen here for
								// the first time.
								_operatorCollection
									.GetOrNew(operatorTimedStatusRecord.Entity, o => new OperatorViewModel(o))
									.ActiveOperatorTimedStatusRecords.Add(operatorTimedStatusRecord);
							}
						}
						operatorTimedStatusRecord.PropertyChanged += operatorTimedStatusRecord_PropertyChanged;
					}
				}
				if (e.OldItems != null)
				{
					foreach (var operatorTimedStatusRecord in e.OldItems.OfType<OperatorTimedStatusRecord>())
					{
						if (operatorTimedStatusRecord.Entity != null)
						{
							// The removed record is dropped from its operator's list whether or
							// not it was active; ObservableCollection.Remove does nothing for an
							// item not in the list.
							_operatorCollection
								.GetOrNew(operatorTimedStatusRecord.Entity, o => new OperatorViewModel(o))
								.ActiveOperatorTimedStatusRecords.Remove(operatorTimedStatusRecord);
						}
						operatorTimedStatusRecord.PropertyChanged -= operatorTimedStatusRecord_PropertyChanged;
					}
				}
			}
			if (e.Action == NotifyCollectionChangedAction.Reset)
			{
				foreach (var operatorViewModel in _operatorCollection)
				{
					operatorViewModel.ActiveOperatorTimedStatusRecords.Clear();
				}
			}
		}

		/// <summary>
		/// Re-checks activity after any property change of a record, so a record whose IsActive
		/// flag or end time changes moves in or out of its operator's list. The Contains checks
		/// keep it listed at most once.
		/// </summary>
		void operatorTimedStatusRecord_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var timedStatusRecord = sender as OperatorTimedStatusRecord;
			if (timedStatusRecord.Entity != null)
			{
				var operatorViewModel = _operatorCollection.GetOrNew(
					timedStatusRecord.Entity,
					o => new OperatorViewModel(o));
				if (IsActive(timedStatusRecord))
				{
					if (!operatorViewModel.ActiveOperatorTimedStatusRecords.Contains(timedStatusRecord))
					{
						operatorViewModel.ActiveOperatorTimedStatusRecords.Add(timedStatusRecord);
					}
				}
				else
				{
					if (operatorViewModel.ActiveOperatorTimedStatusRecords.Contains(timedStatusRecord))
					{
						operatorViewModel.ActiveOperatorTimedStatusRecords.Remove(timedStatusRecord);
					}
				}
			}
		}

		public ICollectionView Operators
		{
			get { return _operators; }
		}

		/// <summary>
		/// The equality guard skips notification and re-sorting when the value is unchanged; a real
		/// change rebuilds the sort descriptions.
		/// </summary>
		public bool SortByOperator
		{
			get { return _sortByOperator; }
			set
			{
				if (value != _sortByOperator)
				{
					_sortByOperator = value;
					RaisePropertyChanged("SortByOperator");
					OnSortByOperatorChanged();
				}
			}
		}

		/// <summary>
		/// Uses the same guard as SortByOperator and flips the direction for whichever sort key is
		/// active.
		/// </summary>
		public bool SortByAscending
		{
			get { return _sortByAscending; }
			set
			{
				if (value != _sortByAscending)
				{
					_sortByAscending = value;
					RaisePropertyChanged("SortByAscending");
					OnSortByAscendingChanged();
				}
			}
		}
	}
}
