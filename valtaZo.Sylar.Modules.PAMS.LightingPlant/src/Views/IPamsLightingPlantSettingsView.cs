/*
 * Lets a settings presentation model attach itself to its view.
 */
namespace valtaZo.Sylar.Modules.PAMS.LightingPlant.Views
{
	public interface IPamsLightingPlantSettingsView
	{
		PamsLightingPlantSettingsPresentationModel Model { get; set; }
	}
}
