/*
 * Xceed data grid column whose content is defined in its markup.
 */
using Xceed.Wpf.DataGrid;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Columns
{
    public partial class DevicesColumnView : Column
    {
        public DevicesColumnView()
        {
            InitializeComponent();
        }
    }
}
