/*
 * Connects the truck load cycle summary control to its Unity-injected view model. The view model
 * is stored as DataContext, and the Loaded and Unloaded events call ViewLoaded and ViewUnloaded so
 * it tracks changes only while shown.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager.Views
{
	internal partial class TruckLoadCycleSummaryView : UserControl
	{
		public TruckLoadCycleSummaryView()
		{
			InitializeComponent();
			Loaded += LoadCycleSummaryView_Loaded;
			Unloaded += LoadCycleSummaryView_Unloaded;
		}

		private void LoadCycleSummaryView_Loaded(object sender, RoutedEventArgs e)
		{
			Model.ViewLoaded();
		}

		private void LoadCycleSummaryView_Unloaded(object sender, RoutedEventArgs e)
		{
			Model.ViewUnloaded();
		}

		/// <summary>
		/// The getter returns null if DataContext is replaced with another type.
		/// </summary>
		[Dependency]
		public TruckLoadCycleSummaryViewModel Model
		{
			get
			{
				return DataContext as TruckLoadCycleSummaryViewModel;
			}
			set
			{
				DataContext = value;
			}
		}
	}
}
