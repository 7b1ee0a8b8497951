/*
 * Preferences page for the server module. Unity injects its view model through the Model property,
 * which stores it as the DataContext.
 */
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Common.MVVMLab;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Preferences page of the PAMS server module.
    /// </summary>
    internal partial class PamsServerPreferencesView : ViewBase
    {
        public PamsServerPreferencesView()
        {
            InitializeComponent();
        }

        [Dependency]
        public PamsServerPreferencesViewModel Model
        {
            get { return DataContext as PamsServerPreferencesViewModel; }
            set { DataContext = value; }
        }
    }
}
