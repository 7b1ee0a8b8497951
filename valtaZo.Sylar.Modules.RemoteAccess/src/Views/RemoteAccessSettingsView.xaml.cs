/*
 * Code-behind for the settings editor. It hands the protocol chosen in each entry row to the view
 * model, and copies the row's password text into that row's entry.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Common.MVVMLab;

namespace valtaZo.Sylar.Modules.RemoteAccess.Views
{
    internal partial class RemoteAccessSettingsView : valtaZo.Sylar.Common.MVVMLab.ViewBase
    {
        public RemoteAccessSettingsView()
        {
            InitializeComponent();
        }

        public void SelectRemoteAccessEntry(RemoteAccessEntry entry)
        {
            entriesListView.SelectedItem = entry;
        }

        void protocolComboBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            // Each row's controls have their entry as DataContext, and that is how the event is
            // tied to the right entry.
            var entry = comboBox.DataContext as RemoteAccessEntry;
            Model.SelectedProtocolChanged(entry, comboBox.SelectedItem as IRemoteAccessProtocol);
        }

        void passwordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var passwordBox = sender as PasswordBox;
            var entry = passwordBox.DataContext as RemoteAccessEntry;
            // PasswordBox.Password is not a dependency property and cannot be bound, so it is
            // copied into the entry on every change.
            entry.Password = passwordBox.Password;
        }

        [Dependency]
        public RemoteAccessSettingsViewModel Model
        {
            get { return DataContext as RemoteAccessSettingsViewModel; }
            set { DataContext = value; }
        }
    }
}
