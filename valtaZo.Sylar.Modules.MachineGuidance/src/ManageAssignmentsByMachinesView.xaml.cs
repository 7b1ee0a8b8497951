/*
 * Code-behind for the machine-centred assignment list. Unity injects the model as the DataContext,
 * and load and unload are forwarded to it. Assign saves the projects selected in _assignables for
 * the machine selected in _items, and Remove deletes the assignment of the clicked row.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    /// <summary>
    /// Each machine with the design projects assigned to it; selected projects are assigned to the selected machine.
    /// </summary>
    public partial class ManageAssignmentsByMachinesView : UserControl
    {
        public ManageAssignmentsByMachinesView()
        {
            InitializeComponent();
            // Model must be set before the control loads, because these handlers do not check it
            // for null.
            Loaded += (s, e) => Model.ViewLoaded();
            Unloaded += (s, e) => Model.ViewUnloaded();
        }

        [Dependency]
        public ManageAssignmentsByMachinesViewModel Model
        {
            get { return DataContext as ManageAssignmentsByMachinesViewModel; }
            set { DataContext = value; }
        }

        private async void AssignButton_Click(object sender, RoutedEventArgs e)
        {
            if (!(_items.SelectedItem is ManageAssignmentMachineItemViewModel item))
            {
                MessageBox.Show("Select a machine first.", "Assign projects");
                return;
            }
            var files = _assignables.SelectedItems.Cast<DesignFile>().ToList();
            // The notice only informs: the save still goes ahead with every selected project.
            if (item.IsFileAssignmentsExisting(files))
                MessageBox.Show("Projects this machine already has are left as they are.", "Assign projects");
            await item.SaveAssignmentsForThis_Async(files);
        }

        private async void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            await Model.DeleteAssignmentsAsync(new[] { (Assignment)((FrameworkElement)sender).DataContext });
        }
    }
}
