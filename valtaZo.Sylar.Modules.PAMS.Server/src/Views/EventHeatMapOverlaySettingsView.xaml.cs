/*
 * Settings panel for the event heat map overlay. On Loaded it takes the Map from the Prism region
 * context and hands it to the view model, which looks up that map's settings, and on Unloaded it
 * notifies the model. Unity injects the model through the Dependency property, and the model also
 * serves as the DataContext for bindings.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;


namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	/// <summary>
	/// Interaction logic for EventHeatMapOverlaySettingsView.xaml
	/// </summary>
	internal partial class EventHeatMapOverlaySettingsView: UserControl
	{
		public EventHeatMapOverlaySettingsView()
		{
			InitializeComponent();

			Loaded+= EventsMapOverlaySettingsView_Loaded;
			Unloaded+= EventsMapOverlaySettingsView_Unloaded;
		}

		private void EventsMapOverlaySettingsView_Loaded( object sender, RoutedEventArgs e )
		{
			// The as cast yields null when the region context is not a Map, and the model receives
			// that value unchanged.
			valtaZo.Sylar.Infrastructure.Map map = RegionContext.GetObservableContext(this).Value as valtaZo.Sylar.Infrastructure.Map;
			Model.ViewLoaded(map);
		}

		private void EventsMapOverlaySettingsView_Unloaded( object sender, RoutedEventArgs e )
		{
			Model.ViewUnloaded();
		}

		[Dependency]
		public EventHeatMapOverlaySettingsViewModel Model
		{
			get { return DataContext as EventHeatMapOverlaySettingsViewModel; }
			set { DataContext= value; }
		}
	}
}
