/*
 * Preferences page for general settings; its Model property is simply its DataContext, typed as
 * the general preferences view model.
 */
using valtaZo.Sylar.Common.MVVMLab;

namespace valtaZo.Sylar.Views
{
    internal partial class GeneralPreferencesView : ViewBase, IGeneralPreferencesView
    {
        public GeneralPreferencesView()
        {
            InitializeComponent();
        }

        public GeneralPreferencesViewModel Model
        {
            get { return DataContext as GeneralPreferencesViewModel; }
            set { DataContext = value; }
        }
    }
}
