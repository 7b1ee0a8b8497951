using valtaZo.Sylar.Common.MVVMLab;

namespace valtaZo.Sylar.Modules.MachineGuidance.Views
{
    /// <summary>
    /// Edits the file server address and port of a site.
    /// </summary>
    internal partial class FileServerSettings : ViewBase, IFileServerSettingsView
    {
        public FileServerSettings()
        {
            InitializeComponent();
        }

        public FileServerSettingsViewModel Model
        {
            get { return DataContext as FileServerSettingsViewModel; }
            set { DataContext = value; }
        }
    }
}
