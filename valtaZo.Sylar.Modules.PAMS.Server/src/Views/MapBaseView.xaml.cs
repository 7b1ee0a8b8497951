using System.Windows.Controls;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// The base map layers (the modules' base map region) under the geofence editor's map; the region context (the editor map) flows in from the host region.
    /// </summary>
    internal partial class MapBaseView : UserControl
    {
        public MapBaseView()
        {
            InitializeComponent();
        }
    }
}
