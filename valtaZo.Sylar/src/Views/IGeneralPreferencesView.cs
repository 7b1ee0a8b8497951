/*
 * View contract for the general preferences page, exposing its model.
 */
namespace valtaZo.Sylar.Views
{
    internal interface IGeneralPreferencesView
    {
        GeneralPreferencesViewModel Model { get; set; }
    }
}
