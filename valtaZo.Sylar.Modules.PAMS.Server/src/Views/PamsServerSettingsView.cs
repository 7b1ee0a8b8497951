/*
 * Settings page for the server connection that implements the settings view interface.
 */
using valtaZo.Sylar.Common.MVVMLab;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Site settings page for the PAMS server connection.
    /// </summary>
    internal partial class PamsServerSettingsView : ViewBase, IPamsServerSettingsView
    {
        public PamsServerSettingsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Unlike the neighbouring views, Model has no Dependency attribute, so the code that holds
        /// this view must assign it.
        /// </summary>
        public PamsServerSettingsViewModel Model
        {
            get { return DataContext as PamsServerSettingsViewModel; }
            set { DataContext = value; }
        }
    }
}
