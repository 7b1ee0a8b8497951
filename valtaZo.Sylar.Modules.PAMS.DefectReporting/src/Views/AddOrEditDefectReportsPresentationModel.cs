/*
 * Holds the values of a dialog that edits one or more defect reports at once, and tracks for each
 * value whether the user changed it. Each value setter raises change notification and, only on a
 * real change, sets its Update flag. Each flag change re-evaluates OkCommand, which is enabled
 * while any flag is set. Action checkboxes live on the tag trees: assigning ActionTrees copies
 * SelectedActions into the checks, and ActionsChanged reads the checks back.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server;

namespace valtaZo.Sylar.Modules.PAMS.DefectReporting.Views
{
	/// <summary>
	/// Presentation model of the multi-edit dialog of defect reports: each edited value sets its Update flag,
	/// and only flagged values are committed.
	/// </summary>
	internal class AddOrEditDefectReportsPresentationModel : NotificationObject
	{
		private string _workOrder;
		private string _notes;
		private string _assignedTo;
		private RepairDueOption _repairDueOption;
		private DateTime _utcRepairDueDate;
		/// <summary>
		/// Both start as empty arrays so that Contains and the tree traversal never see null.
		/// </summary>
		private Tag[] _selectedActions = new Tag[0];
		private TreeStructuredEntityViewModel<Tag>[] _actionTrees = new TreeStructuredEntityViewModel<Tag>[0];
		private int _numberOfSelectedEntities;
		private bool _updateWorkOrder, _updateNotes, _updateAssignedTo, _updateActions, _updateUtcRepairDueDate;

		public AddOrEditDefectReportsPresentationModel(IAddOrEditDefectReportsDialog view, bool isAddDialog)
		{
			IsAddDialog = isAddDialog;
			View = view;
			// Closing with true is possible only after at least one value was changed, since the
			// can-execute test is the OR of the five flags.
			OkCommand = new DelegateCommand(() => View.Close(true), () => UpdateWorkOrder || UpdateNotes || UpdateAssignedTo || UpdateActions || UpdateUtcRepairDueDate);
			View.Model = this;
		}

		public IAddOrEditDefectReportsDialog View { get; }

		public bool IsAddDialog { get; }

		public DelegateCommand OkCommand { get; }

		public RepairDueOption[] RepairDueOptions => RepairDueOption.Options;

		public string WorkOrder { get => _workOrder; set { if (Set(ref _workOrder, value)) UpdateWorkOrder = true; } }

		public string Notes { get => _notes; set { if (Set(ref _notes, value)) UpdateNotes = true; } }

		public string AssignedTo { get => _assignedTo; set { if (Set(ref _assignedTo, value)) UpdateAssignedTo = true; } }

		public RepairDueOption RepairDueOption
		{
			get => _repairDueOption;
			set
			{
				if (Set(ref _repairDueOption, value))
				{
					UpdateUtcRepairDueDate = true;
					RaisePropertyChanged(nameof(IsRepairDueDatePicked));
				}
			}
		}

		public bool IsRepairDueDatePicked => RepairDueOption == RepairDueOption.PickADateOption;

		public DateTime UtcRepairDueDate
		{
			get => _utcRepairDueDate;
			set
			{
				if (Set(ref _utcRepairDueDate, value))
				{
					UpdateUtcRepairDueDate = true;
					RaisePropertyChanged(nameof(RepairDueDate));
				}
			}
		}

		/// <summary>The picked repair due date in the site's time zone.</summary>
		public DateTime? RepairDueDate
		{
			// Example: in a zone at UTC+10, a stored 23:00 UTC shows as 09:00 the next day.
			get => TimeZoneInfo.ConvertTimeFromUtc(UtcRepairDueDate, Root.ActiveTimeZone);
			set
			{
				if (value.HasValue)
					UtcRepairDueDate = TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(value.Value, DateTimeKind.Unspecified), Root.ActiveTimeZone);
			}
		}

		public Tag[] SelectedActions { get => _selectedActions; set { if (Set(ref _selectedActions, value)) UpdateActions = true; } }

		/// <summary>The action tag trees; their entities' IsSelected flags are the checked actions.</summary>
		public TreeStructuredEntityViewModel<Tag>[] ActionTrees
		{
			get => _actionTrees;
			set
			{
				// The checks follow the current SelectedActions, so those must be set before the
				// trees are assigned if the trees are to show them.
				if (Set(ref _actionTrees, value))
				{
					foreach (var node in _actionTrees.PreorderTraversal())
						node.Entity.IsSelected = SelectedActions.Contains(node.Entity);
				}
			}
		}

		public int NumberOfSelectedEntities { get => _numberOfSelectedEntities; set => Set(ref _numberOfSelectedEntities, value); }

		public bool UpdateWorkOrder { get => _updateWorkOrder; set => SetUpdate(ref _updateWorkOrder, value); }

		public bool UpdateNotes { get => _updateNotes; set => SetUpdate(ref _updateNotes, value); }

		public bool UpdateAssignedTo { get => _updateAssignedTo; set => SetUpdate(ref _updateAssignedTo, value); }

		public bool UpdateActions { get => _updateActions; set => SetUpdate(ref _updateActions, value); }

		public bool UpdateUtcRepairDueDate { get => _updateUtcRepairDueDate; set => SetUpdate(ref _updateUtcRepairDueDate, value); }

		/// <summary>Takes the checked action tags of the trees as the selected actions.</summary>
		public void ActionsChanged()
		{
			// A new array is built on each call, and Set compares arrays by reference, so every
			// call marks the actions as updated even when the checked set is the same.
			SelectedActions = _actionTrees.PreorderTraversal().Select(node => node.Entity).Where(tag => tag.IsSelected).ToArray();
		}

		/// <summary>
		/// Clearing the flags raises CanExecuteChanged for each flag that was set, which disables
		/// OK.
		/// </summary>
		public void ResetUpdateProperties()
		{
			UpdateWorkOrder = false;
			UpdateNotes = false;
			UpdateAssignedTo = false;
			UpdateActions = false;
			UpdateUtcRepairDueDate = false;
		}

		private void SetUpdate(ref bool field, bool value, [CallerMemberName] string name = null)
		{
			if (Set(ref field, value, name))
				OkCommand.RaiseCanExecuteChanged();
		}

		private bool Set<T>(ref T field, T value, [CallerMemberName] string name = null)
		{
			// The static Equals handles null on either side and compares references for arrays and
			// any other type without an Equals override.
			if (Equals(field, value))
				return false;
			field = value;
			RaisePropertyChanged(name);
			return true;
		}
	}
}
