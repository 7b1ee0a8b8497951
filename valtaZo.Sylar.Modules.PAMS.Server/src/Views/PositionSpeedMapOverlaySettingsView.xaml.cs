/*
 * Settings panel for the position speed overlay. When loaded, it passes the region context's Map
 * to its injected view model so the model can fetch that map's settings, and when unloaded it
 * notifies the model.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Infrastructure;


namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	/// <summary>
	/// Interaction logic for PositionSpeedMapOverlaySettingsView.xaml
	/// </summary>
	internal partial class PositionSpeedMapOverlaySettingsView: UserControl
	{
		public PositionSpeedMapOverlaySettingsView()
		{
			InitializeComponent();
			Loaded+= EventsMapOverlaySettingsView_Loaded;
Unloaded+= EventsMapOverlaySettingsView_Unloaded;
		}

		private void EventsMapOverlaySettingsView_Loaded( object sender, RoutedEventArgs e )
		{
			// A context that is not a Map reaches the model as null.
			Map map= RegionContext.GetObservableContext(this).Value as Map;
			Model.ViewLoaded(map);
		}

		private void EventsMapOverlaySettingsView_Unloaded( object sender, RoutedEventArgs e )
		{
			Model.ViewUnloaded();
		}

		[Dependency]
		public PositionSpeedMapOverlaySettingsViewModel Model
		{
			get { return DataContext as PositionSpeedMapOverlaySettingsViewModel; }
			// The injected model becomes the DataContext for the XAML bindings.
			set { DataContext= value; }
		}
	}
}
