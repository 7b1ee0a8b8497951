/*
 * Code-behind for a XAML view that loads its markup on construction and exposes a fixed header
 * value through IProvideHeader.
 */
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views.Diagnostics
{
    /// <summary>
    /// Interaction logic for PamDiagnosticsView.xaml
    /// </summary>

    public partial class PamDiagnosticsView : IProvideHeader
    {
        public PamDiagnosticsView()
        {
            InitializeComponent();
        }

        public object HeaderInfo
        {
            // Every read returns the same string, so the header never changes with the view's
            // state.
            get { return "PAMS"; }
        }
    }
}
