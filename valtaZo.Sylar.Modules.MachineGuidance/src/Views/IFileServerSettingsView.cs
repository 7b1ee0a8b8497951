/*
 * An internal contract for a view that holds a FileServerSettingsViewModel.
 */
namespace valtaZo.Sylar.Modules.MachineGuidance.Views {
    interface IFileServerSettingsView {
		FileServerSettingsViewModel Model { get; set; }		
	}
}
