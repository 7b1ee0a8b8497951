/*
 * Abstraction of the modal site settings window: model, close and dialog display.
 */
namespace valtaZo.Sylar.Views
{
    internal interface ISiteSettingsWindow
    {
        SiteSettingsViewModel Model { get; set; }

        void Close();

        bool? ShowDialog();
    }
}
