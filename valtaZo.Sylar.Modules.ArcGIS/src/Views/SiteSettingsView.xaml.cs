/*
 * Code-behind for the base map settings editor. Unity injects the model through Model, which
 * serves as the DataContext. Two PasswordBox handlers copy a layer's password into the box when it
 * loads and copy it back out on each change.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.ArcGIS.Views
{
    public partial class SiteSettingsView : valtaZo.Sylar.Common.MVVMLab.ViewBase
    {
        public SiteSettingsView()
        {
            InitializeComponent();
        }

        [Dependency]
        public SiteSettingsViewModel Model
        {
            get { return DataContext as SiteSettingsViewModel; }
            set { DataContext = value; }
        }

        // PasswordBox.Password cannot be bound: it is shown from and copied to the layer in each template.
        private void passwordBox_Loaded(object sender, RoutedEventArgs e)
        {
            var passwordBox = (PasswordBox)sender;
            var layer = passwordBox.DataContext as LayerSettings;
            // Boxes whose DataContext is not a LayerSettings are skipped, and a null password is
            // shown as empty.
            if (layer != null)
                passwordBox.Password = layer.Password ?? string.Empty;
        }

        private void passwordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var passwordBox = (PasswordBox)sender;
            var layer = passwordBox.DataContext as LayerSettings;
            if (layer != null)
                layer.Password = passwordBox.Password;
        }
    }
}
