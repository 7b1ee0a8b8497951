/*
 * Code-behind for the machine guidance preferences page. Unity injects the view model into Model,
 * which stores it as the DataContext that the page's bindings use.
 */
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Common.MVVMLab;

namespace valtaZo.Sylar.Modules.MachineGuidance.Views
{
    /// <summary>
    /// Preferences page of the machine guidance module.
    /// </summary>
    internal partial class FileServerPreferencesView : ViewBase
    {
        public FileServerPreferencesView()
        {
            InitializeComponent();
        }

        [Dependency]
        public FileServerPreferencesViewModel Model
        {
            get { return DataContext as FileServerPreferencesViewModel; }
            set { DataContext = value; }
        }
    }
}
