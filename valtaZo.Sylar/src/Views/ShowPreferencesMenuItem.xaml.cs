/*
 * Code-behind for a preferences menu item view; Prism's ViewSortHint places it in its region by
 * the key "99".
 */
using Microsoft.Practices.Prism.Regions;

namespace valtaZo.Sylar.Views
{
    /// <summary>
    /// Interaction logic for ShowPreferencesMenuItem.xaml
    /// </summary>
    [ViewSortHint("99")]
    public partial class ShowPreferencesMenuItem
    {
        public ShowPreferencesMenuItem()
        {
            InitializeComponent();
        }
    }
}
