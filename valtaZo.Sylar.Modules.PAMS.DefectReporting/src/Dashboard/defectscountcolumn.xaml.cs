/*
 * Grid column whose cells each receive a DefectCountCellViewModel as data context. When a cell
 * loads, its element and the stored Unity container are handed to ColumnViewModelHelper, which
 * sets that context up.
 */
using System.Windows;
using valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Columns;
using Microsoft.Practices.Unity;
using Xceed.Wpf.DataGrid;

namespace valtaZo.Sylar.Modules.PAMS.DefectReporting.Dashboard
{
	/// <summary>
	/// Interaction logic for DefectsCountColumn.xaml
	/// </summary>
	public partial class DefectsCountColumn : UnboundColumn
	{
		public DefectsCountColumn(IUnityContainer container)
		{
			_container = container;
			InitializeComponent();
		}

		//----------------------------------------------------------------------

		private readonly IUnityContainer _container;

		protected void Cell_Loaded(object sender, RoutedEventArgs e)
		{
			FrameworkElement fe = sender as FrameworkElement;
			new ColumnViewModelHelper<DefectCountCellViewModel>(_container).SetupDataContext(fe);
		}
	}
}
