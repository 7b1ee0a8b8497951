/*
 * Grid column that sets each loaded cell's data context to an OilPressureCellViewModel through a
 * ColumnViewModelHelper built on the injected container, and unbinds that view model when the cell
 * unloads.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using Xceed.Wpf.DataGrid;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Columns
{
    /// <summary>
    /// Interaction logic for OilPressureColumn.xaml
    /// </summary>
    public partial class OilPressureColumn : UnboundColumn
    {
        readonly IUnityContainer _container;

        public OilPressureColumn( IUnityContainer container)
        {
            _container = container;
            InitializeComponent();
        }

        protected void Cell_Loaded( object sender, RoutedEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;

            var vmHelper = new ColumnViewModelHelper<OilPressureCellViewModel>( _container);

            vmHelper.SetupDataContext( fe);
        }

        protected void Cell_Unloaded( object sender, RoutedEventArgs e)
        {
            ( ( sender as FrameworkElement)?.DataContext as OilPressureCellViewModel)?.UnbindDevice();
        }
    }
}
