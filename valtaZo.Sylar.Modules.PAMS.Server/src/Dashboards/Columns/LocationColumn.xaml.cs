/*
 * Grid column whose cells each get a LocationCellViewModel from a ColumnViewModelHelper built on
 * the injected container when they load, and whose Unloaded handler unbinds that view model so its
 * subscriptions and its position history registration are released.
 */
using System.Windows;
using Microsoft.Practices.Unity;
using Xceed.Wpf.DataGrid;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Columns
{
    /// <summary>
    /// Interaction logic for LocationColumn.xaml
    /// </summary>
    public partial class LocationColumn : UnboundColumn
    {
        readonly IUnityContainer _container;

        public LocationColumn( IUnityContainer container)
        {
            _container = container;
            InitializeComponent();
        }

        protected void Cell_Loaded( object sender, RoutedEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;

            var vmHelper = new ColumnViewModelHelper<LocationCellViewModel>( _container);

            vmHelper.SetupDataContext( fe);
        }

        protected void Cell_Unloaded( object sender, RoutedEventArgs e)
        {
            ( ( sender as FrameworkElement)?.DataContext as LocationCellViewModel)?.UnbindDevice();
        }
    }
}
