/*
 * Unbound grid column that shows per-device event counts. As each cell loads, its view model is
 * set up through ColumnViewModelHelper, and as it unloads, the view model's subscriptions are
 * released.
 */
using System.Windows;
using Microsoft.Practices.Unity;
using Xceed.Wpf.DataGrid;


namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Columns
{
    public partial class EventCountColumn : UnboundColumn
    {
        private readonly IUnityContainer _container;

        public EventCountColumn(IUnityContainer container) 
        {
            _container = container;            
            InitializeComponent();
        }

        protected void Cell_Loaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement cellContent = sender as FrameworkElement;
            // A new helper is created for each load, and each one shares this column's container.
            var columnBase = new ColumnViewModelHelper<EventCountsCellViewModel>(_container);
            columnBase.SetupDataContext(cellContent);
        }

        protected void Cell_Unloaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement cellContent = sender as FrameworkElement;
            var viewModel = cellContent?.DataContext as EventCountsCellViewModel;
            // Unbinding detaches the view model from the live event and time mode notifications;
            // without this, unloaded cells would keep receiving updates.
            viewModel?.UnbindDevice();
        }
    }
}
