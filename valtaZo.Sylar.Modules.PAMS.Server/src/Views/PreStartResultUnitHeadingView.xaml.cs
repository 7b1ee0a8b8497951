/*
 * Code-behind for a heading control, ordered in its region by the sort hint "91". It passes the
 * Prism region context to its model on Loaded and calls ViewUnloaded on Unloaded, so the model's
 * subscriptions last only while the control is in the visual tree.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	using System.Windows;
	using System.Windows.Controls;
	using Microsoft.Practices.Prism.Regions;
	using Microsoft.Practices.Unity;

	/// <summary>
	/// Interaction logic for PreStartResultUnitHeadingView.xaml
	/// </summary>
	[ViewSortHint("91")]
	public partial class PreStartResultUnitHeadingView : UserControl
	{
		public PreStartResultUnitHeadingView()
		{
			this.InitializeComponent();
			this.Loaded += new RoutedEventHandler(DefectReportUnitHeadingView_Loaded);
			this.Unloaded += new RoutedEventHandler(DefectReportUnitHeadingView_Unloaded);
		}

		private void DefectReportUnitHeadingView_Loaded(object sender, RoutedEventArgs e)
		{
			var context = RegionContext.GetObservableContext(this);

			this.Model.ViewLoaded(context);
		}

		private void DefectReportUnitHeadingView_Unloaded(object sender, RoutedEventArgs e)
		{
			this.Model.ViewUnloaded();
		}

		/// <summary>
		/// Unity fills this, and the model is held only in DataContext.
		/// </summary>
		[Dependency]
		public PreStartResultUnitHeadingViewModel Model
		{
			get
			{
				return this.DataContext as PreStartResultUnitHeadingViewModel;
			}
			set
			{
				this.DataContext = value;
			}
		}
	}
}
