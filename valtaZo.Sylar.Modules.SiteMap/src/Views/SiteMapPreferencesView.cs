/*
 * Preferences view whose data context is the site-map preferences view model, which Unity injects
 * through the Model property.
 */
using valtaZo.Sylar.Common.MVVMLab;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.SiteMap.Views
{
    internal partial class SiteMapPreferencesView : ViewBase
    {
        public SiteMapPreferencesView()
        {
            InitializeComponent();
        }

        [Dependency]
        public SiteMapPreferencesViewModel Model
        {
            // Returns null while the data context is unset or holds another type.
            get { return DataContext as SiteMapPreferencesViewModel; }
            set { DataContext = value; }
        }
    }
}
