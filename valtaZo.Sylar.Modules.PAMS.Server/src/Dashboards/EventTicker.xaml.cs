/*
 * User control for the event ticker. Unity injects its view model through Model, which simply
 * becomes the DataContext. On load the control passes the model its own observable region context,
 * so the model has to be set before the control loads.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards
{
	/// <summary>
	/// Interaction logic for EventTicker.xaml
	/// </summary>
	public partial class EventTicker : UserControl
	{
		public EventTicker()
		{
			InitializeComponent();

			Loaded += EventTicker_Loaded;
			Unloaded += EventTicker_Unloaded;
		}

		private void EventTicker_Loaded(object sender, RoutedEventArgs e)
		{
			var region = RegionContext.GetObservableContext(this);

			Model.ViewLoaded(region);
		}

		private void EventTicker_Unloaded(object sender, RoutedEventArgs e)
		{
			Model.ViewUnloaded();
		}

		[Dependency]
		public EventTickerViewModel Model
		{
			get { return DataContext as EventTickerViewModel; }
			set { DataContext = value; }
		}
	}
}
