using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.ArcGIS.Views
{
    /// <summary>
    /// Diagnostics tab showing the last error of the main map's base map (MapService).
    /// </summary>
    public partial class DiagnosticsView : IProvideHeader
    {
        public DiagnosticsView()
        {
            InitializeComponent();
        }

        [Dependency]
        public MapService Model
        {
            get { return DataContext as MapService; }
            set { DataContext = value; }
        }

        public object HeaderInfo
        {
            get { return "ArcGIS"; }
        }
    }
}
