/*
 * Modal dialog for device name conflicts that reports through DialogResult whether the user chose
 * Restore (true) or Close (false).
 */
using System.Windows;
using System.Windows.Controls;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Interaction logic for ResolveDeviceNameConflicts.xaml
    /// </summary>
    internal partial class ResolveDeviceNameConflicts : Window
    {
        public ResolveDeviceNameConflicts(ResolveDeviceNameConflictsViewModel vm)
        {
            // The model is set before InitializeComponent, so the DataContext already exists when
            // the XAML bindings are created.
            Model = vm;
            InitializeComponent();
        }

        public ResolveDeviceNameConflictsViewModel Model
        {
            get { return DataContext as ResolveDeviceNameConflictsViewModel; }
            private set { DataContext = value; }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // A false DialogResult makes ShowDialog return false to the caller.
            this.DialogResult = false;

            this.Close();
        }

        private void Restore_Click(object sender, RoutedEventArgs e)
        {
            // A true DialogResult signals the caller to act on the view model's selection.
            this.DialogResult = true;

            this.Close();
        }
    }
}
