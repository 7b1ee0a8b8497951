/*
 * Code-behind for a column-picker control whose check handlers write dashboard column flags into
 * the application's default settings.
 */
using System.Windows;
using System.Windows.Controls;

using valtaZo.Sylar.Modules.PAMS.Server.Properties;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards
{
    /// <summary>Interaction logic for SelectColumns.xaml</summary>
    public partial class SelectColumns : UserControl
    {
        public SelectColumns()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Unchecking utilisation also turns the timeline column off, so both flags end false.
        /// </summary>
        private void Utilisation_Unchecked(object sender, RoutedEventArgs e)
        {
            Settings.Default.DashboardShowUtilizationColumn = false;
            Settings.Default.DashboardShowTimelineColumn = false;
        }

        private void Utilisation_Checked(object sender, RoutedEventArgs e)
        {
            // If the timeline flag is already true, the utilisation flag is left unchanged.
            if (!Settings.Default.DashboardShowTimelineColumn)
            {
                Settings.Default.DashboardShowUtilizationColumn = true;
            }
        }
    }
}
