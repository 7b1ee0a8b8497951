/*
 * Grid column whose cells each get a BoostPressureCellViewModel: when a cell loads, a
 * ColumnViewModelHelper built from the injected Unity container sets up that element's data
 * context, and when the cell unloads, the view model found there is unbound so its event
 * subscriptions are released.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using Xceed.Wpf.DataGrid;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Columns
{
    /// <summary>
    /// Interaction logic for BoostPressureColumn.xaml
    /// </summary>
    public partial class BoostPressureColumn : UnboundColumn
    {
        readonly IUnityContainer _container;

        public BoostPressureColumn( IUnityContainer container)
        {
            _container = container;
            InitializeComponent();
        }

        protected void Cell_Loaded( object sender, RoutedEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;

            var vmHelper = new ColumnViewModelHelper<BoostPressureCellViewModel>( _container);

            vmHelper.SetupDataContext( fe);
        }

        protected void Cell_Unloaded( object sender, RoutedEventArgs e)
        {
            ( ( sender as FrameworkElement)?.DataContext as BoostPressureCellViewModel)?.UnbindDevice();
        }
    }
}
