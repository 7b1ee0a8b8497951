/*
 * Context menu item whose PamsUnitContextViewModel is injected through the Dependency-marked Model
 * property and stored as its DataContext. On load it passes the Prism region context observed for
 * this element to the model. On unload it calls ViewUnloaded.
 */
using System.Windows;
using System.Windows.Controls;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.PAMS.Server;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.DefectReporting.Views
{
	public partial class AddDefectUnitContextMenuItem : MenuItem
	{
		public AddDefectUnitContextMenuItem()
		{
			InitializeComponent();

			Loaded += AddDefectUnitContextMenuItem_Loaded;
			Unloaded += AddDefectUnitContextMenuItem_Unloaded;
		}

		//--------------------------------------------------------------------------

		private void AddDefectUnitContextMenuItem_Loaded(object sender, RoutedEventArgs e)
		{
			// Prism's RegionContext gives an observable wrapper around the region context set for
			// this element, so the model can follow later changes to it.
			ObservableObject<object> context = RegionContext.GetObservableContext(this);
			Model.ViewLoaded(context);
		}

		//--------------------------------------------------------------------------

		private void AddDefectUnitContextMenuItem_Unloaded(object sender, RoutedEventArgs e)
		{
			Model.ViewUnloaded();
		}

		//--------------------------------------------------------------------------

		[Dependency]
		public PamsUnitContextViewModel Model
		{
			get { return DataContext as PamsUnitContextViewModel; }
			set { DataContext = value; }
		}
	}
}
