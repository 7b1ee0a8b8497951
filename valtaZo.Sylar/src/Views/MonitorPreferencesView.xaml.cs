using System.Windows.Controls;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Views
{
    /// <summary>
    /// The monitor page of the preferences: the statistics panel of the main window.
    /// </summary>
    internal partial class MonitorPreferencesView : UserControl, IProvideHeader
    {
        public MonitorPreferencesView()
        {
            InitializeComponent();
        }

        public object HeaderInfo => "Monitor";
    }
}
