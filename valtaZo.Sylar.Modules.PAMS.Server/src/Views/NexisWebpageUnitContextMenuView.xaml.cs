/*
 * Context-menu item that opens a unit's Nexis webpage. On load it hands its Prism region context,
 * as an observable object, to the view model, and on unload it notifies the model. The view model
 * is injected by Unity and kept as the DataContext.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	using valtaZo.Sylar.Modules.PAMS.Server.Properties;
	using Microsoft.Practices.Unity;
	using System.Windows;
	using System.Windows.Controls;

	internal partial class OpenNexisWebpageUnitContextMenuView: MenuItem
	{
		public OpenNexisWebpageUnitContextMenuView()
		{
			InitializeComponent();
			Loaded += OpenNexisWebpageUnitContextMenuView_Loaded;
			Unloaded += OpenNexisWebpageUnitContextMenuView_Unloaded;
		}

		private void OpenNexisWebpageUnitContextMenuView_Loaded(object sender, RoutedEventArgs e)
		{
			// The observable context is passed on, not its current value, so the model can follow
			// later changes of the region context.
			var context = Microsoft.Practices.Prism.Regions.RegionContext.GetObservableContext(this);
			Model.ViewLoaded(context);
		}

		private void OpenNexisWebpageUnitContextMenuView_Unloaded(object sender, RoutedEventArgs e)
		{
			Model.ViewUnloaded();
		}

		[Dependency]
		public NexisWebpageUnitContextMenuViewModel Model
		{
			get
			{
				return DataContext as NexisWebpageUnitContextMenuViewModel;
			}
			set
			{
				DataContext = value;
			}
		}
	}
}
