/*
 * A view whose Unity-injected model is kept as its DataContext, so XAML bindings resolve against
 * it.
 */
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Common.MVVMLab;

namespace valtaZo.Sylar.Views {
    internal partial class MapPreferencesView : ViewBase {
        public MapPreferencesView() {
            InitializeComponent();
        }

        [Dependency]
        public MapPreferencesViewModel Model {
            // Returns null when DataContext holds something other than this view model.
            get { return DataContext as MapPreferencesViewModel; }
            set { DataContext = value; }
        }
    }
}
