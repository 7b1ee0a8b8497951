/*
 * Gives each cell of the column an SMUCellViewModel data context, built through the Unity
 * container, when the cell loads.
 */
using System.Windows;
using Microsoft.Practices.Unity;
using Xceed.Wpf.DataGrid;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Columns
{
	public partial class SMUColumn : UnboundColumn
	{
		private readonly IUnityContainer _container;

		public SMUColumn(IUnityContainer container)
		{
			_container = container;
			InitializeComponent();
		}

		protected void Cell_Loaded(object sender, RoutedEventArgs e)
		{
			FrameworkElement element = sender as FrameworkElement;
			new ColumnViewModelHelper<SMUCellViewModel>(_container).SetupDataContext(element);
		}

		/// <summary>
		/// Unloading unbinds the cell's view model, which releases its history reference and its
		/// event subscriptions.
		/// </summary>
		protected void Cell_Unloaded(object sender, RoutedEventArgs e)
		{
			((sender as FrameworkElement)?.DataContext as SMUCellViewModel)?.UnbindDevice();
		}
	}
}
