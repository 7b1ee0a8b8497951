/*
 * Hosts the unit heading view, passing the Prism region context to its Unity-injected view model
 * on load and calling ViewUnloaded on unload.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using Xceed.Wpf.Toolkit;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager.Views
{
	[ViewSortHint("30")]
	internal partial class UnitHeadingView : UserControl
	{
		public UnitHeadingView()
		{
			InitializeComponent();
			Loaded += PamsServerUnitHeadingView_Loaded;
			Unloaded += PamsServerUnitHeadingView_Unloaded;
		}

		private void PamsServerUnitHeadingView_Loaded(object sender, RoutedEventArgs e)
		{
			ObservableObject<object> regionContext = RegionContext.GetObservableContext(this);
			Model.ViewLoaded(regionContext);
		}

		private void PamsServerUnitHeadingView_Unloaded(object sender, RoutedEventArgs e)
		{
			Model.ViewUnloaded();
		}

		/// <summary>
		/// Stored as DataContext, so markup bindings resolve against the view model.
		/// </summary>
		[Dependency]
		public UnitHeadingViewModel Model
		{
			get
			{
				return DataContext as UnitHeadingViewModel;
			}
			set
			{
				DataContext = value;
			}
		}
	}
}
