/*
 * List editor for pre-start check lists. It also lets the user move checks between the selected
 * list and a pool of unused checks, and reorder the checks in the list. Whenever the current list
 * changes, the used view is rebuilt over that list's checks and the unused pool is refilled with
 * the enabled master checks the list lacks. The include and exclude commands move the current item
 * of one view to the other. The move commands shift the current used check by one place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	/// <summary>View model class for the pre-start check lists editor.</summary>
	class PreStartCheckListsEditorViewModel : ListEditorViewModelBase<PreStartCheckList>
	{
		#region Fields (2)

		/// <summary>
		/// Backing store for the unused view. It is cleared and refilled on each list change and
		/// edited in place by the include and exclude commands.
		/// </summary>
		private readonly ObservableCollection<PreStartCheck> _unusedPreStartChecksCollection = new ObservableCollection<PreStartCheck>();
		private readonly ListCollectionViewEx _unusedPreStartChecks;
		/// <summary>
		/// Null until a list has been selected, so the commands read it with null-conditionals.
		/// </summary>
		private ICollectionView _usedPreStartChecks;

		#endregion Fields

		#region Constructors (1)

		/// <summary>Initialize instance.</summary>
		public PreStartCheckListsEditorViewModel(IEventAggregator eventAggregator, IStatusService statusService, IDataService dataService, ServerRoot serverRoot)
			: base(eventAggregator, statusService, dataService, serverRoot,
				serverRoot.MasterData.PreStartCheckLists, AccessCode.PreStartChecksEditor)
		{
			_unusedPreStartChecks = new ListCollectionViewEx(_unusedPreStartChecksCollection);

			// Register event handlers
			Entities.CurrentChanged += Entities_CurrentChanged;

			// Instantiate commmands
			IncludePreStartCheckCommand = new DelegateCommand(ExecuteIncludePreStartCheck);
			ExcludePreStartCheckCommand = new DelegateCommand(ExecuteExcludePreStartCheck);
			MoveItemUpCommand = new DelegateCommand(ExecuteMoveItemUp);
			MoveItemDownCommand = new DelegateCommand(ExecuteMoveItemDown);
		}

		#endregion Constructors

		#region Methods (11)

		// Private Methods (8) 

		private void ExecuteIncludePreStartCheck()
		{
			var item = _unusedPreStartChecks.CurrentItem as PreStartCheck;
			var list = Entities.CurrentItem as PreStartCheckList;

			if ((list != null) && (item != null))
			{
				// The check is added to the list only once, and every copy of it leaves the pool.
				if (!list.PreStartChecks.Contains(item)) list.PreStartChecks.Add(item);
				while (_unusedPreStartChecksCollection.Contains(item)) _unusedPreStartChecksCollection.Remove(item);
			}
		}

		private void ExecuteExcludePreStartCheck()
		{
			var item = _usedPreStartChecks?.CurrentItem as PreStartCheck;
			var list = Entities.CurrentItem as PreStartCheckList;

			if ((list != null) && (item != null))
			{
				while (list.PreStartChecks.Contains(item)) list.PreStartChecks.Remove(item);
				// Disabled checks do not go back to the pool, which matches the refill that takes
				// only enabled checks.
				if (item.IsEnabled && !_unusedPreStartChecksCollection.Contains(item)) _unusedPreStartChecksCollection.Add(item);
			}
		}

		private void ExecuteMoveItemUp()
		{
			var list = Entities.CurrentItem as PreStartCheckList;
			var item = _usedPreStartChecks?.CurrentItem as PreStartCheck;

			// The first check cannot move up. For example, in [A, B, C] moving B up gives [B, A,
			// C].
			if ((item != null) && (list != null) && (item != list.PreStartChecks.First()))
			{
				int index = list.PreStartChecks.IndexOf(item);
				list.PreStartChecks.Move(index, index - 1);
			}
		}

		private void ExecuteMoveItemDown()
		{
			var list = Entities.CurrentItem as PreStartCheckList;
			var item = _usedPreStartChecks?.CurrentItem as PreStartCheck;

			// The last check cannot move down. For example, in [A, B, C] moving B down gives [A,
			// C, B].
			if ((item != null) && (list != null) && (item != list.PreStartChecks.Last()))
			{
				int index = list.PreStartChecks.IndexOf(item);
				list.PreStartChecks.Move(index, index + 1);
			}
		}

		/// <summary>
		/// Converts through the entity's own ToDTO when the base needs a transfer object.
		/// </summary>
		protected override valtaZo.PAMS.DataAccess.ListEntityBase CreateDto(PreStartCheckList entity)
		{
			return entity.ToDTO();
		}

		#endregion Methods

		#region Event Handlers (1)

		/// <summary>The current item in the entities collection has changed.</summary>
		private void Entities_CurrentChanged(object sender, EventArgs e)
		{
			// The pool is cleared first, so it stays empty when there is no current list.
			_unusedPreStartChecksCollection.Clear();

			if (Entities.CurrentItem is PreStartCheckList list)
			{
				// Create view of PreStartChecks used by selected list
				UsedPreStartChecks = new ListCollectionView(list.PreStartChecks);

				// Insert all PreStartChecks not used by selected list into list of unused PreStartChecks
				foreach (var check in ServerRoot.Instance.MasterData.PreStartChecks.Where(p => p.IsEnabled))
					if (!list.PreStartChecks.Contains(check)) _unusedPreStartChecksCollection.Add(check);
			}
		}

		#endregion Event Handlers

		#region Properties (3)

		public DelegateCommand IncludePreStartCheckCommand { get; private set; }
		public DelegateCommand ExcludePreStartCheckCommand { get; private set; }
		public DelegateCommand MoveItemUpCommand { get; private set; }
		public DelegateCommand MoveItemDownCommand { get; private set; }

		/// <summary>The Pre-Start checks not used in the current check list.</summary>
		public ICollectionView UnusedPreStartChecks => _unusedPreStartChecks;

		/// <summary>The Pre-Start checks used in the current check list.</summary>
		public ICollectionView UsedPreStartChecks
		{
			get => _usedPreStartChecks;
			set
			{
				// A change notification is raised only when a different view is assigned.
				if (value != _usedPreStartChecks)
				{
					_usedPreStartChecks = value;
					RaisePropertyChanged(nameof(UsedPreStartChecks));
				}
			}
		}

		#endregion Properties
	}
}
