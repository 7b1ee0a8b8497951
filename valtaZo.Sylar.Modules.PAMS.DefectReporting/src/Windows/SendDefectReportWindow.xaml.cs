/*
 * Dialog in which the user picks a device, an operator and a predefined defect from a tree, and
 * fills in a repair due date, assignee, work order and notes. The constructor copies the enabled
 * master vehicle defects into a name-sorted tree. Add is enabled only when both a device and a
 * defect are selected. Result is true only after Add and false after Cancel or any other close.
 * GetDefectReport fills the operator and the text fields; the device and the defect are exposed
 * separately through SelectedDevice and SelectedDefect.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.PAMS.Server;

namespace valtaZo.Sylar.Modules.PAMS.DefectReporting.Windows
{
	public partial class SendDefectReportWindow : Window
	{
		/// <summary>
		/// Sorted view over _rootCollection; this view, not the list itself, is what the tree
		/// displays.
		/// </summary>
		private readonly ListCollectionView _roots;
		protected readonly List<TreeStructuredEntityViewModel<PredefinedDefect>> _rootCollection = new List<TreeStructuredEntityViewModel<PredefinedDefect>>();
		protected TreeStructuredEntityViewModel<PredefinedDefect> _selectedItem;
		protected readonly IndexedObservableCollection<PredefinedDefect, long> _masterDefectCollection;

		public SendDefectReportWindow()
		{
			InitializeComponent();

			_masterDefectCollection = ServerRoot.Instance.MasterData.VehicleDefects;
			_roots = new ListCollectionView(_rootCollection);
			// The sort applies only to the top-level nodes in this view.
			_roots.SortDescriptions.Add(new SortDescription(@"Entity.Name", ListSortDirection.Ascending));

			// Set before any button is clicked, so closing the window another way leaves Result
			// false.
			Result = false;

			// Must come after _roots is created, because CopyEntities refreshes it and binds it to
			// the tree.
			CopyEntities();

			_deviceComboBox.SelectionChanged += _deviceComboBox_SelectionChanged;
			_defectTreeView.SelectedItemChanged += _defectTreeView_SelectedItemChanged;
		}

		//--------------------------------------------------------------------------

		private void _defectTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			// Both selection handlers apply the same rule, so it is re-checked whichever selection
			// changes.
			_addButton.IsEnabled = SelectedDevice != null && SelectedDefect != null;
		}

		//--------------------------------------------------------------------------

		private void _deviceComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			_addButton.IsEnabled = SelectedDevice != null && SelectedDefect != null;
		}

		//--------------------------------------------------------------------------
		#region OnClick Handlers

		private void _addButton_Click(object sender, RoutedEventArgs e)
		{
			Result = true;
			Close();
		}

		//--------------------------------------------------------------------------

		private void _cancelButton_Click(object sender, RoutedEventArgs e)
		{
			Result = false;
			Close();
		}
		#endregion

		//--------------------------------------------------------------------------

		private void TreeViewItem_Selected(object sender, RoutedEventArgs e)
		{
			var tvItem = e.Source as TreeViewItem;
			if (tvItem != null)
				tvItem.BringIntoView();
		}

		//--------------------------------------------------------------------------
		// deselect the unit (Device) of the clicked entry in the comboBox
		private void TextBlock_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// Clearing the unit's IsSelected flag deselects it, as the comment above describes.
			Device deviceItem = (sender as FrameworkElement).DataContext as Device;
			if (deviceItem != null && deviceItem.Unit != null)
				deviceItem.Unit.IsSelected = false;
		}

		//--------------------------------------------------------------------------

		public void CopyEntities()
		{
			// Cleared first so that a repeated call rebuilds the tree instead of appending to it.
			_rootCollection.Clear();

			// Work is done on copies, so re-pointing Parent below leaves the master entities
			// untouched.
			var defects = _masterDefectCollection
				.Where(o => o.IsEnabled)
				.Select(o =>
				{
					var copy = new PredefinedDefect();
					o.CopyTo(copy);
					return copy;
				})
				.ToList();

			// ToDictionary throws on a duplicate key, so the Ids of enabled defects must be
			// unique.
			var dictionary = defects.ToDictionary(x => x.Id);

			foreach (var originalDefect in defects.Where(defect => defect.Parent != null))
			{
				// The flag is saved and restored so that whatever setting Parent does to IsChanged
				// is undone.
				bool isChanged = originalDefect.IsChanged;
				// A defect under a disabled parent keeps that parent, which is not in the tree, so it is not shown.
				if (dictionary.TryGetValue(originalDefect.Parent.Id, out var parent))
					originalDefect.Parent = parent;
				originalDefect.IsChanged = isChanged;
			}

			// BuildTrees receives the copies, which now link to copied parents.
			foreach (var root in TreeStructuredEntityViewModel<PredefinedDefect>.BuildTrees(defects))
				_rootCollection.Add(root);

			// A plain List sends no change notifications, so the view must be refreshed to pick up
			// the new roots and re-sort them.
			_roots.Refresh();

			_defectTreeView.ItemsSource = Roots;
		}

		//--------------------------------------------------------------------------

		public Device SelectedDevice
		{
			get { return _deviceComboBox.SelectedItem as Device; }
			set { _deviceComboBox.SelectedItem = value; }
		}

		//--------------------------------------------------------------------------

		public Operator SelectedOperator
		{
			get { return _operatorComboBox.SelectedItem as Operator; }
			set { _operatorComboBox.SelectedItem = value; }
		}

		//--------------------------------------------------------------------------

		public PredefinedDefect SelectedDefect
		{
			get
			{
				// Returns null when nothing is selected or the selected item is not a defect view
				// model.
				TreeStructuredEntityViewModel<PredefinedDefect> vm = _defectTreeView.SelectedItem as TreeStructuredEntityViewModel<PredefinedDefect>;

				if (vm != null)
					return vm.Entity;

				return null;
			}
		}

		//--------------------------------------------------------------------------

		public IEnumerable<Device> Devices
		{
			get { return _deviceComboBox.ItemsSource as IEnumerable<Device>; }
			set { _deviceComboBox.ItemsSource = value; }
		}

		//--------------------------------------------------------------------------

		public IEnumerable<Operator> Operators
		{
			get { return _operatorComboBox.ItemsSource as IEnumerable<Operator>; }
			set { _operatorComboBox.ItemsSource = value; }
		}

		//--------------------------------------------------------------------------

		public ICollectionView Roots
		{
			get { return _roots; }
		}

		//--------------------------------------------------------------------------

		public bool? Result { get; set; }

		//--------------------------------------------------------------------------
		#region GetDefectReport()

		internal DefectReport GetDefectReport()
		{
			// The returned report carries no device or defect; those are read from SelectedDevice
			// and SelectedDefect.
			DefectReport report = new DefectReport();

			report.ReportedBy = SelectedOperator;
			report.UtcRepairDueDate = (_repairDueSelectorControl.GetSelectedValue());
			report.AssignedTo = _assignedTo.Text;
			report.WorkOrder = _workOrder.Text;
			report.Notes = _note.Text;

			return report;
		}

		#endregion
	}
}
