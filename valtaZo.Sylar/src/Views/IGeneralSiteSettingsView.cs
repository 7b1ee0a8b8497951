/*
 * View contract for the general site settings page, exposing its model.
 */
namespace valtaZo.Sylar.Views
{
    internal interface IGeneralSiteSettingsView
    {
        GeneralSiteSettingsViewModel Model { get; set; }
    }
}
