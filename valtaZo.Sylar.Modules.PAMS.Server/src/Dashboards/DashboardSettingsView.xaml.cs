/*
 * Declares the view contract that exposes a settable DashboardSettingsViewModel.
 */
using System.Windows.Controls;


namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards
{
    internal interface IDashboardSettingsView
    {
        DashboardSettingsViewModel Model { get; set; }
    }
}
