/*
 * Code-behind for a context menu item whose content and behaviour come entirely from its XAML.
 */
using System.Windows.Controls;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views.MapContextMenuItems.ShowAllEvents
{
    /// <summary>
    /// Interaction logic for ShowAllEventsMenuItem.xaml
    /// </summary>
    public partial class ShowAllEventsMenuItem : MenuItem
    {
        public ShowAllEventsMenuItem()
        {
            InitializeComponent();
        }
    }
}
