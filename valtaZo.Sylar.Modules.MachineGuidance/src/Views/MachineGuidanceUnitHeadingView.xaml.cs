/*
 * Code-behind for a user control whose view model Unity injects and stores as its DataContext. On
 * load, the control passes its observable region context to the view model. On unload, it tells
 * the view model to stop.
 */
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using System.Windows;
using System.Windows.Controls;

namespace valtaZo.Sylar.Modules.MachineGuidance.Views {
	[ViewSortHint("90")]
	public partial class MachineGuidanceUnitHeadingView : UserControl {
		public MachineGuidanceUnitHeadingView() {
			InitializeComponent();
			Loaded += MachineGuidanceUnitHeadingView_Loaded;
			Unloaded += MachineGuidanceUnitHeadingView_Unloaded;
		}

		private void MachineGuidanceUnitHeadingView_Loaded(object sender, RoutedEventArgs e) {
			// Gets Prism's region context wrapper for this control, so the view model can follow
			// the context value that its region hands down.
			var observableContext = RegionContext.GetObservableContext(this);

			Model.ViewLoaded(observableContext);
		}

		private void MachineGuidanceUnitHeadingView_Unloaded(object sender, RoutedEventArgs e) {
			Model.ViewUnloaded();
		}

		/// <summary>
		/// Unity sets this property after construction. The getter reads DataContext back, so it
		/// returns null if DataContext holds another type.
		/// </summary>
		[Dependency]
		public MachineGuidanceUnitContextViewModel Model { get { return DataContext as MachineGuidanceUnitContextViewModel; } set { DataContext = value; } }
	}
}
