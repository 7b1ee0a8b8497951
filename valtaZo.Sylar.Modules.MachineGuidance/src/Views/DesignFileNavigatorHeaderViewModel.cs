/*
 * A view model that exposes the shared model's design files to a header view. ViewLoaded and
 * ViewUnloaded follow the view's load and unload.
 */
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Regions;
using System.Collections.ObjectModel;

namespace valtaZo.Sylar.Modules.MachineGuidance.Views {
	public class DesignFileNavigatorHeaderViewModel : Microsoft.Practices.Prism.ViewModel.NotificationObject {
		public DesignFileNavigatorHeaderViewModel(Model machineGuidanceModel) {
			_machineGuidanceModel = machineGuidanceModel;
		}

		/// <summary>
		/// Passes the model's collection through instead of copying it, so bindings follow the
		/// model's additions and removals.
		/// </summary>
		public ObservableCollection<DesignFile> DesignFiles { get { return _machineGuidanceModel.DesignFiles; } }

		public void ViewLoaded() {
			RegisterEventHandlers();
		}

		public void ViewUnloaded() {
			UnregisterEventHandlers();
		}

		private void RegisterEventHandlers() { }
		private void UnregisterEventHandlers() { }

		private Model _machineGuidanceModel;
	}
}
