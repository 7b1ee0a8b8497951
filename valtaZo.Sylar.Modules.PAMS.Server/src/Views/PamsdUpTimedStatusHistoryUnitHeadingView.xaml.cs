/*
 * Code-behind for the up-time status heading view. Its sort hint "25" places it between the fuel
 * ("20") and events ("30") headings. Loaded and Unloaded forward to the Unity-injected model held
 * in DataContext.
 */
using System.Windows;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Prism;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    [ViewSortHint("25")]
    partial class PamsdUpTimedStatusHistoryUnitHeadingView
    {
		public PamsdUpTimedStatusHistoryUnitHeadingView()
		{
            InitializeComponent();
			Loaded += TimedStatusHistoryUnitHeadingView_Loaded;
			Unloaded += TimedStatusHistoryUnitHeadingView_Unloaded;
		}
		
		void TimedStatusHistoryUnitHeadingView_Loaded(object sender, RoutedEventArgs e)
		{
            var context = RegionContext.GetObservableContext(this);
            Model.ViewLoaded(context);
		}

        void TimedStatusHistoryUnitHeadingView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

		/// <summary>
		/// Setting this property makes the model the binding source for the XAML.
		/// </summary>
		[Dependency]
		public PamsdUpTimedStatusHistoryUnitHeadingViewModel Model
		{
			get { return DataContext as PamsdUpTimedStatusHistoryUnitHeadingViewModel; }
			set { DataContext = value; }
		}
    }
}
