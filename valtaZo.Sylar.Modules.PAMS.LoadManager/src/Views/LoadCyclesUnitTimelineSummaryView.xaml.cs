/*
 * Code-behind for a user control whose view model is injected by Unity through Model and stored as
 * the DataContext. On load it gives the model the Prism region context, and on unload it notifies
 * the model.
 */
#region Using Directives

using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

#endregion

namespace valtaZo.Sylar.Modules.PAMS.LoadManager.Views
{
	partial class TruckLoadCyclesUnitTimelineSummaryView : UserControl
	{
		public TruckLoadCyclesUnitTimelineSummaryView() : base()
		{
			InitializeComponent();

			Loaded += LoadCycleHistoryUnitSummaryView_Loaded;
			Unloaded += LoadCycleHistoryUnitSummaryView_Unloaded;
		}

		void LoadCycleHistoryUnitSummaryView_Loaded( object sender, RoutedEventArgs e )
		{
			// The observable region context lets the model follow whatever context the hosting
			// region sets, not just a snapshot.
			var context = RegionContext.GetObservableContext( this );
			Model.ViewLoaded( context );
		}

		void LoadCycleHistoryUnitSummaryView_Unloaded( object sender, RoutedEventArgs e )
		{
			Model.ViewUnloaded();
		}

		[Dependency]
		public TruckLoadCyclesUnitTimelineSummaryViewModel Model
		{
			get
			{
				return DataContext as TruckLoadCyclesUnitTimelineSummaryViewModel;
			}

			set
			{
				DataContext = value;
			}
		}
	}
}
