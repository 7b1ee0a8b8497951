/*
 * Code-behind for a resource dictionary with no resources; the constructor's InitializeComponent
 * call loads the matching markup.
 */
using System.Windows;
using System.Windows.Controls;
namespace valtaZo.Sylar.Modules.PAMS.Server.Resources
{
    public partial class DashboardResourceDictionary : ResourceDictionary
    {
        public DashboardResourceDictionary()
        {
            InitializeComponent();
        }
    }
}
