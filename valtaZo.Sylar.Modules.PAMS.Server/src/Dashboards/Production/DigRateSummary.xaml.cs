/*
 * Code-behind for the dig rate card. Unity injects DigRateSummaryViewModel through the Model
 * property, which stores it as the DataContext. The control's Loaded event passes the region
 * context to ViewLoaded and Unloaded calls ViewUnloaded, so the view model stays subscribed only
 * while the card is in the visual tree.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
	/// <summary>
	/// Interaction logic for DigRateSummary.xaml
	/// </summary>
	public partial class DigRateSummary : UserControl
	{
		public DigRateSummary()
		{
			InitializeComponent();

			Loaded += DigRateSummary_Loaded;
			Unloaded += DigRateSummary_Unloaded;
		}

		private void DigRateSummary_Loaded(object sender, RoutedEventArgs e)
		{
			var context = RegionContext.GetObservableContext(this);
			Model.ViewLoaded(context);
		}

		private void DigRateSummary_Unloaded(object sender, RoutedEventArgs e)
		{
			Model.ViewUnloaded();
		}

		[DependencyAttribute]
		public DigRateSummaryViewModel Model
		{
			get { return DataContext as DigRateSummaryViewModel; }
			set { DataContext = value; }
		}
	}
}
