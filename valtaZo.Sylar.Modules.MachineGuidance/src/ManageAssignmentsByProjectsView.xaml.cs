/*
 * Code-behind for the project-centred assignment list. Unity injects the model as the DataContext,
 * and load and unload are forwarded to it. Assign saves the machines selected in _assignables for
 * the project selected in _items, and Remove deletes the assignment of the clicked row.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    /// <summary>
    /// Each design project with the machines it is assigned to; selected machines are assigned to the selected project.
    /// </summary>
    public partial class ManageAssignmentsByProjectsView : UserControl
    {
        public ManageAssignmentsByProjectsView()
        {
            InitializeComponent();
            // Model must be set before the control loads, because these handlers do not check it
            // for null.
            Loaded += (s, e) => Model.ViewLoaded();
            Unloaded += (s, e) => Model.ViewUnloaded();
        }

        [Dependency]
        public ManageAssignmentsByProjectsViewModel Model
        {
            get { return DataContext as ManageAssignmentsByProjectsViewModel; }
            set { DataContext = value; }
        }

        private async void AssignButton_Click(object sender, RoutedEventArgs e)
        {
            if (!(_items.SelectedItem is ManageAssignmentProjectItemViewModel item))
            {
                MessageBox.Show("Select a project first.", "Assign project");
                return;
            }
            var devices = _assignables.SelectedItems.Cast<Device>().ToList();
            // The notice only informs: the save still goes ahead with every selected machine.
            if (item.IsDeviceAssignmentsExisting(devices))
                MessageBox.Show("Machines that already have this project are left as they are.", "Assign project");
            await item.SaveAssignmentsForThis_Async(devices);
        }

        private async void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            await Model.DeleteAssignmentsAsync(new[] { (Assignment)((FrameworkElement)sender).DataContext });
        }
    }
}
