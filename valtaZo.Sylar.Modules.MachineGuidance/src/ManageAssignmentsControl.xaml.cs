using System.Windows.Controls;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    /// <summary>
    /// Hosts the assignments arranged by project and by machine.
    /// </summary>
    public partial class ManageAssignmentsControl : UserControl
    {
        public ManageAssignmentsControl()
        {
            InitializeComponent();
        }
    }
}
