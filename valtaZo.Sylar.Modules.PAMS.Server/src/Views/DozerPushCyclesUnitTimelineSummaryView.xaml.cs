/*
 * Code-behind that hands lifecycle events to its view model: Loaded passes the Prism region
 * context to ViewLoaded and Unloaded calls ViewUnloaded, so the model's subscriptions are held
 * only while the control is in the visual tree.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	using System.Windows;
	using System.Windows.Controls;
	using Microsoft.Practices.Prism.Regions;
	using Microsoft.Practices.Unity;

	/// <summary>
	/// Interaction logic for DozerPushCyclesUnitTimelineSummaryView.xaml
	/// </summary>
	internal partial class DozerPushCyclesUnitTimelineSummaryView : UserControl
	{
		public DozerPushCyclesUnitTimelineSummaryView()
		{
			this.InitializeComponent();
			this.Loaded += DozerPushCyclesUnitSummaryView_Loaded;
			this.Unloaded += DozerPushCyclesUnitSummaryView_Unloaded;
		}

		private void DozerPushCyclesUnitSummaryView_Loaded(object sender, RoutedEventArgs e)
		{
			var context = RegionContext.GetObservableContext(this);

			this.Model.ViewLoaded(context);
		}

		private void DozerPushCyclesUnitSummaryView_Unloaded(object sender, RoutedEventArgs e)
		{
			this.Model.ViewUnloaded();
		}

		/// <summary>
		/// Unity sets this by property injection, and the model is kept only as the DataContext, so
		/// XAML bindings and the lifecycle handlers use the same instance.
		/// </summary>
		[Dependency]
		public DozerPushCyclesUnitTimelineSummaryViewModel Model
		{
			get
			{
				return this.DataContext as DozerPushCyclesUnitTimelineSummaryViewModel;
			}
			set
			{
				this.DataContext = value;
			}
		}
	}
}
