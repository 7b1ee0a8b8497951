using System.Windows;
using valtaZo.Sylar.Properties;

namespace valtaZo.Sylar.Views
{
    /// <summary>
    /// The preferences pages of the shell and the modules (PreferencesRegion); OK and Cancel run the shared
    /// preferences commands.
    /// </summary>
    public partial class PreferencesWindow : Window, IPreferencesWindow
    {
        public PreferencesWindow()
        {
            InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Infrastructure.Commands.PreferencesOkCommand.Execute(null);
            Settings.Default.Save();
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Infrastructure.Commands.PreferencesCancelCommand.Execute(null);
            DialogResult = false;
        }
    }
}
