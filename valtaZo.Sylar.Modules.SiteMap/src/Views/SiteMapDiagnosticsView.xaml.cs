/*
 * Diagnostics page that lists the map layers. A double-click on a layer asks the view model to
 * activate it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.SiteMap.Infrastructure;

namespace valtaZo.Sylar.Modules.SiteMap.Views
{
    /// <summary>
    /// Diagnostics page listing the map layers; a double-click activates one.
    /// </summary>
    public partial class SiteMapDiagnosticsView : UserControl, IProvideHeader
    {
        public SiteMapDiagnosticsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Unity injects the view model through this setter, and it is stored only as the
        /// DataContext.
        /// </summary>
        [Dependency]
        public SiteMapDiagnosticsViewModel Model
        {
            get { return DataContext as SiteMapDiagnosticsViewModel; }
            set { DataContext = value; }
        }

        public object HeaderInfo => "Map layers";

        private void MapLayer_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The clicked element's DataContext is the layer row. Clicks on any other sender or
            // data are ignored.
            if ((sender as FrameworkElement)?.DataContext is MapLayerInfo info)
            {
                Model.ActivateMapLayer(info);
            }
        }
    }
}
