using System.Windows;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    /// <summary>
    /// The Project File Transfer Tool window; it hosts the importer, project manager and assignment manager regions.
    /// </summary>
    public partial class MachineGuidanceWindow : Window
    {
        public MachineGuidanceWindow(MachineGuidanceWindowViewModel model)
        {
            InitializeComponent();
            DataContext = model;
            Loaded += (s, e) => model.ViewLoaded();
            Closed += (s, e) => model.ViewUnloaded();
        }
    }
}
