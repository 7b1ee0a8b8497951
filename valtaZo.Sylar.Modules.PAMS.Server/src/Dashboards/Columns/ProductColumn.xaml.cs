/*
 * Grid column that gives each loaded cell a ProductCellViewModel through a ColumnViewModelHelper
 * built on the injected container, and unbinds the view model in the cell's data context when the
 * cell unloads.
 */
using System.Windows;
using Microsoft.Practices.Unity;
using Xceed.Wpf.DataGrid;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Columns
{
    /// <summary>
    /// Interaction logic for ProductColumn.xaml
    /// </summary>
    public partial class ProductColumn : UnboundColumn
    {
        readonly IUnityContainer _container;

        public ProductColumn( IUnityContainer container)
        {
            _container = container;
            InitializeComponent();
        }

        protected void Cell_Loaded( object sender, RoutedEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;

            var vmHelper = new ColumnViewModelHelper<ProductCellViewModel>( _container);

            vmHelper.SetupDataContext( fe);
        }

        protected void Cell_Unloaded( object sender, RoutedEventArgs e)
        {
            ( ( sender as FrameworkElement).DataContext as ProductCellViewModel).UnbindDevice();
        }
    }
}
