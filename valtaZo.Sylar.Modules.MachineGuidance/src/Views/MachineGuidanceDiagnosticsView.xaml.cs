/*
 * Code-behind for the machine guidance diagnostics page. It passes its Loaded and Unloaded events
 * to the injected view model, which holds the model's data only while the page is shown, and
 * supplies the page's header text.
 */
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.MachineGuidance.Views
{
    /// <summary>
    /// Diagnostics page of the machine guidance module.
    /// </summary>
    public partial class MachineGuidanceDiagnosticsView : UserControl, IProvideHeader
    {
        public MachineGuidanceDiagnosticsView()
        {
            InitializeComponent();
            Loaded += (s, e) => Model.ViewLoaded();
            Unloaded += (s, e) => Model.ViewUnloaded();
        }

        [Dependency]
        public MachineGuidanceDiagnosticsViewModel Model
        {
            get { return DataContext as MachineGuidanceDiagnosticsViewModel; }
            set { DataContext = value; }
        }

        public object HeaderInfo => "Machine Guidance";
    }
}
