/*
 * Code-behind for a dialog that edits an existing defect report. SetDefectReport copies a report's
 * fields into the controls and picks the matching status entry. Each edit event then calls
 * Validate, which enables the edit button only when some field differs from the stored report. The
 * edit and cancel buttons set Result and close the window. GetDefectReport writes the control
 * values back into the same report object and sets StatusCommitRequired when the status changed.
 * Operator and status selections live in the combo boxes themselves rather than in fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.ComponentModel;

using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.PAMS.Server;
using DefectReport = valtaZo.Sylar.Modules.PAMS.Server.DefectReport;
using Device = valtaZo.Sylar.Modules.PAMS.Server.Device;
using PredefinedDefect = valtaZo.Sylar.Modules.PAMS.Server.PredefinedDefect;


namespace valtaZo.Sylar.Modules.PAMS.DefectReporting.Windows
{
    /// <summary>
    /// Interaction logic for EditDefectReportWindow.xaml
    /// </summary>
    public partial class EditDefectReportWindow
    {
        /// <summary>
        /// Written only through the Device property, which ignores null.
        /// </summary>
        private Device _device;
        /// <summary>
        /// Set by SetDefectReport; Validate, HasStatusChanged and GetDefectReport dereference it,
        /// so a non-null report must be set before any of them run.
        /// </summary>
        private DefectReport _defectReport;

        /// <summary>
        /// Recomputed on each GetDefectReport call: true only when the selected status differed
        /// from the report's status at that moment.
        /// </summary>
        public bool StatusCommitRequired { get; set; }

        /// <summary>
        /// Filled once by SetupStatuses, and this same list becomes the status combo's ItemsSource.
        /// Lookups with SingleOrDefault therefore return objects the combo box actually holds, so
        /// assigning them to SelectedItem selects them.
        /// </summary>
        private readonly IList<DefectReportStatusViewModel> _defectReportStatuses = new List<DefectReportStatusViewModel>();

        /// <summary>
        /// A view over _rootCollection, kept sorted by each item's Entity.Name in ascending order.
        /// </summary>
        private readonly ListCollectionView _roots;

        protected TreeStructuredEntityViewModel<PredefinedDefect> _selectedItem;

        protected readonly IndexedObservableCollection<PredefinedDefect, long> _masterDefectCollection;
        protected readonly List<TreeStructuredEntityViewModel<PredefinedDefect>> _rootCollection = new List<TreeStructuredEntityViewModel<PredefinedDefect>>();

        public EditDefectReportWindow()
        {
            InitializeComponent();
            _masterDefectCollection = ServerRoot.Instance.MasterData.VehicleDefects;
            _roots = new ListCollectionView(_rootCollection);
            // The property path is built with nameof, giving "Entity.Name", so renaming either
            // property keeps the sort path in step.
            _roots.SortDescriptions.Add(new SortDescription($"{nameof(TreeStructuredEntityViewModel<PredefinedDefect>.Entity)}.{nameof(PredefinedDefect.Name)}", ListSortDirection.Ascending));

            // Only the edit button sets true, so closing the window any other way leaves the
            // result as false.
            Result = false;

            // Must follow InitializeComponent, because assigning Statuses writes to the status
            // combo box, which that call creates.
            SetupStatuses();
        }

        private void _editButton_Click(object sender, RoutedEventArgs e)
        {
            Result = true;
            Close();
        }

        private void _cancelButton_Click(object sender, RoutedEventArgs e)
        {
            Result = false;
            Close();
        }

        private void TreeViewItem_Selected(object sender, RoutedEventArgs e)
        {
            // e.Source is checked rather than sender, and non-TreeViewItem sources are ignored.
            var item = e.Source as TreeViewItem;
            if (item != null)
            {
                item.BringIntoView();
            }
        }

        /// <summary>
        /// Entries appear in the combo box in this order. Unknown is the only entry created with
        /// IsEnabled false.
        /// </summary>
        private void SetupStatuses()
        {
            _defectReportStatuses.Add(new DefectReportStatusViewModel
            {
                Name = "Active",
                Status = DefectReportStatus.NotYetFixedOpen,
                IsEnabled = true
            });
            _defectReportStatuses.Add(new DefectReportStatusViewModel
            {
                Name = "Complete",
                Status = DefectReportStatus.FixedClosed,
                IsEnabled = true
            });
            _defectReportStatuses.Add(new DefectReportStatusViewModel
            {
                Name = "Cancel",
                Status = DefectReportStatus.ClosedNotFixedSafe,
                IsEnabled = true
            });
            _defectReportStatuses.Add(new DefectReportStatusViewModel
            {
                Name = "Cancel (not safe)",
                Status = DefectReportStatus.ClosedNotFixedNotSafe,
                IsEnabled = true
            });
            _defectReportStatuses.Add(new DefectReportStatusViewModel
            {
                Name = "Assigned",
                Status = DefectReportStatus.Assigned,
                IsEnabled = true
            });
            _defectReportStatuses.Add(new DefectReportStatusViewModel
            {
                Name = "Unknown",
                Status = DefectReportStatus.Unknown,
                IsEnabled = false
            });
            
            Statuses = _defectReportStatuses;
        }

        /// <summary>
        /// Set the defect data in the form fields
        /// </summary>
        /// <param name="defect"></param>
        internal void SetDefectReport(DefectReport defect)
        {
            // A null report leaves both the form and _defectReport unchanged.
            if (defect != null)
            {
                
                _defectReport = defect;

                // Device
                Device = defect.Device;
                // Reads back through the Device property, whose setter skips null, so a report
                // without a device leaves any earlier device in place.
                _deviceName.Text = Device.Name;

                // Defect name
                _defectName.Text = defect.Defect.Name;

                // Operator
                SelectedOperator = defect.ReportedBy;

                // repair due date
                _repairDueSelectorControl.SetDefectReport(defect);

                // text items
                if (!string.IsNullOrEmpty(defect.AssignedTo))
                {
                    _assignedTo.Text = defect.AssignedTo;
                }
                if (!string.IsNullOrEmpty(defect.WorkOrder))
                {
                    _workOrder.Text = defect.WorkOrder;
                }
                if (!string.IsNullOrEmpty(defect.Notes))
                {
                    _note.Text = defect.Notes;
                }

                // Status
                SelectedStatus = GetDefectStatus(_defectReport);
            }
        }

        private DefectReportStatusViewModel GetDefectStatus(DefectReport defect)
        {
            // The stored status first passes through ConvertStatusForView, so several server
            // statuses may map onto one entry. The statuses are distinct, so at most one entry
            // matches, and the result is null when none does.
            return _defectReportStatuses.SingleOrDefault(s => s.Status == DefectReportStatusViewModel.ConvertStatusForView(defect.Status));
        }

        private void AssignedTo_LostFocus(object sender, RoutedEventArgs e)
        {
            // Any non-empty text switches the status to Assigned when the field loses focus,
            // overriding the user's earlier status choice.
            if (!string.IsNullOrEmpty(_assignedTo.Text))
            {
                SelectedStatus = _defectReportStatuses.SingleOrDefault(s => s.Status == DefectReportStatus.Assigned);
                SelectedStatus.IsEnabled = true;
            }
        }

        private void TextBlock_KeyUp(object sender, KeyEventArgs e)
        {
            Validate();
        }

        private void OperatorComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Validate();
        }
        private void RepairDatepicker_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            Validate();
        }

        private void StatusComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Validate();
        }

        private void RepairDueSelector_changed(object sender, System.EventArgs e)
        {
            Validate();
        }

        /// <summary>
        /// Starts false and ORs in each change check, so the edit button is enabled when at least
        /// one field differs from the stored report.
        /// </summary>
        private void Validate()
        {
            var isValid = false;

            // Operators are compared by Id. A cleared selection (null) never counts as a change,
            // but any operator counts when the report had none.
            isValid |= SelectedOperator != null && (_defectReport.ReportedBy == null || SelectedOperator.Id != _defectReport.ReportedBy.Id);
            isValid |= IsTextFieldChanged(_assignedTo.Text, _defectReport.AssignedTo);
            isValid |= IsTextFieldChanged(_workOrder.Text, _defectReport.WorkOrder);                               
            isValid |= IsTextFieldChanged(_note.Text, _defectReport.Notes);

            isValid |= _repairDueSelectorControl.IsUpdated();

            // Status
            isValid |= HasStatusChanged(_defectReport);

            _editButton.IsEnabled =  isValid;
        }

        /// <summary>
        /// Compares trimmed values ordinally, with a stored null treated as empty. For example,
        /// edit " abc " against stored "abc" gives 0, meaning unchanged, while "Abc" against "abc"
        /// counts as a change.
        /// </summary>
        private bool IsTextFieldChanged(string newValue, string existingValue)
        {
            const StringComparison c = StringComparison.Ordinal;

            return string.Compare(newValue.Trim(), (existingValue ?? "").Trim(), c) != 0;
        }

        private bool HasStatusChanged(DefectReport defect)
        {
            // A null selection counts as no change. Otherwise the comparison is between view
            // statuses, both taken after ConvertStatusForView.
            return SelectedStatus != null && GetDefectStatus(defect).Status != SelectedStatus.Status;
        }

        /// <summary>
        /// Gets a DefectReport populated with the data that the user has entered. Returns null if the requried items of data have not been entered
        /// </summary>
        /// <returns></returns>
        internal DefectReport GetDefectReport()
        {
            // Overwrites the fields of the report passed to SetDefectReport and returns that same
            // instance.
            _defectReport.ReportedBy = SelectedOperator;
            _defectReport.UtcRepairDueDate = _repairDueSelectorControl.GetSelectedValue();

            _defectReport.AssignedTo = GetEditedTextIfChanged(_defectReport.AssignedTo, _assignedTo.Text);
            _defectReport.WorkOrder = GetEditedTextIfChanged(_defectReport.WorkOrder, _workOrder.Text);
            _defectReport.Notes = GetEditedTextIfChanged(_defectReport.Notes, _note.Text);
            
            // Must be evaluated before Status is assigned; after the assignment the two statuses
            // would compare equal.
            if (HasStatusChanged(_defectReport))
            {
                _defectReport.Status = SelectedStatus.Status;
                StatusCommitRequired = true;
            }
            else
            {
                StatusCommitRequired = false;
            }
            
            return _defectReport;
        }

        /// <summary>
        /// Keeps a stored null as null when the box is empty, so an untouched field is not turned
        /// into "". For example, existing null with edited "" returns null, while existing "A" with
        /// edited "" returns "". Text is returned untrimmed.
        /// </summary>
        private string GetEditedTextIfChanged(string existing, string editedStatus)
        {
            if (existing == null)
            {
                return editedStatus == string.Empty ? null : editedStatus;
            }
            return editedStatus;
        }

        /// <summary>
        /// The device to be reported against
        /// </summary>
        public Device Device
        {
            get => _device;
            set
            {
                // Null assignments are ignored, so the previous device stays.
                if (value != null)
                {
                    _device = value;
                }
            }
        }

        /// <summary>
        /// The inplicated operator for this defect report
        /// </summary>
        public Operator SelectedOperator
        {
            // Backed directly by the combo box; the getter returns null when nothing is selected
            // or the item is not an Operator.
            get => _operatorComboBox.SelectedItem as Operator;
            set => _operatorComboBox.SelectedItem = value;
        }

        /// <summary>
        /// Available operators to select from
        /// </summary>
        public IEnumerable<Operator> Operators
        {
            get => _operatorComboBox.ItemsSource as IEnumerable<Operator>;
            set => _operatorComboBox.ItemsSource = value;
        }

        public IList<DefectReportStatusViewModel> Statuses
        {
            get => _statusComboBox.ItemsSource as IList<DefectReportStatusViewModel>;
            set => _statusComboBox.ItemsSource = value;
        }

        /// <summary>
        /// Private, and backed by the combo box's SelectedItem; assigning an entry from
        /// _defectReportStatuses selects it.
        /// </summary>
        private DefectReportStatusViewModel SelectedStatus
        {
            get => _statusComboBox.SelectedItem as DefectReportStatusViewModel;
            set => _statusComboBox.SelectedItem = value;
        }

        /// <summary>
        /// The sorted view over the root defect items.
        /// </summary>
        public ICollectionView Roots => _roots;
        public bool? Result { get; set; }
    }
}
