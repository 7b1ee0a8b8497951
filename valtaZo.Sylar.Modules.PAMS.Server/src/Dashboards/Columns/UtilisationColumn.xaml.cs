/*
 * An unbound grid column whose cells get a UtilisationCellViewModel data context through a helper
 * built from the stored container when they load, and release their device binding when they
 * unload.
 */
using System.Windows;
using Microsoft.Practices.Unity;
using Xceed.Wpf.DataGrid;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Columns
{
    public partial class UtilisationColumn : UnboundColumn
    {
        private readonly IUnityContainer _container;

        public UtilisationColumn(IUnityContainer container)
        {
            _container = container;
            InitializeComponent();
        }

        protected void Cell_Loaded(object sender, RoutedEventArgs e)
        {
            new ColumnViewModelHelper<UtilisationCellViewModel>(_container).SetupDataContext(sender as FrameworkElement);
        }

        /// <summary>
        /// Does nothing when the sender is not a FrameworkElement or its DataContext is not a
        /// UtilisationCellViewModel.
        /// </summary>
        protected void Cell_Unloaded(object sender, RoutedEventArgs e)
        {
            ((sender as FrameworkElement)?.DataContext as UtilisationCellViewModel)?.UnbindDevice();
        }
    }
}
