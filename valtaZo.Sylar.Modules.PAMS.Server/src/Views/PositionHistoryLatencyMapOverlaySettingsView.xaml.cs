/*
 * Settings panel for the position-history latency overlay. On load it reads the Map from the Prism
 * region context and passes it to the view model, whose settings object is looked up per map. The
 * model is injected by Unity and kept as the DataContext.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	using valtaZo.Sylar.Infrastructure;
	using Microsoft.Practices.Unity;
	using System.Windows;
	using System.Windows.Controls;

	internal partial class PositionHistoryLatencyMapOverlaySettingsView: UserControl
	{
		public PositionHistoryLatencyMapOverlaySettingsView()
		{
			InitializeComponent();
			Loaded += EventsMapOverlaySettingsView_Loaded;
			Unloaded += EventsMapOverlaySettingsView_Unloaded;
		}

		private void EventsMapOverlaySettingsView_Loaded(object sender, RoutedEventArgs e)
		{
			// When the region context value is not a Map, the cast yields null and the model
			// receives null.
			var map = Microsoft.Practices.Prism.Regions.RegionContext.GetObservableContext(this).Value as Map;
			Model.ViewLoaded(map);
		}

		private void EventsMapOverlaySettingsView_Unloaded(object sender, RoutedEventArgs e)
		{
			Model.ViewUnloaded();
		}

		[Dependency]
		public PositionHistoryLatencyMapOverlaySettingsViewModel Model
		{
			get
			{
				return DataContext as PositionHistoryLatencyMapOverlaySettingsViewModel;
			}
			set
			{
				DataContext = value;
			}
		}
	}
}
