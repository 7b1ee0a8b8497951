/*
 * Code-behind for the project list. Unity injects the model as the DataContext, load and unload
 * are forwarded to it, and the delete button asks for confirmation before removing the row's
 * project.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    /// <summary>
    /// Lists the uploaded design projects; a project is deleted from the file server after confirmation.
    /// </summary>
    public partial class ManageProjectControl : UserControl
    {
        public ManageProjectControl()
        {
            InitializeComponent();
            Loaded += (s, e) => Model.ViewLoaded();
            Unloaded += (s, e) => Model.ViewUnloaded();
        }

        [Dependency]
        public ManageProjectControlViewModel Model
        {
            get { return DataContext as ManageProjectControlViewModel; }
            set { DataContext = value; }
        }

        private async void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            // The button's DataContext is the row's DesignFileAssignmentViewModel, and only a Yes
            // answer starts the deletion.
            var file = ((sender as FrameworkElement).DataContext as DesignFileAssignmentViewModel).File;
            if (MessageBox.Show($"Delete the project {file.FileName} from the file server?", "Delete project", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                await Model.DeleteProjectAsync(file);
        }
    }
}
