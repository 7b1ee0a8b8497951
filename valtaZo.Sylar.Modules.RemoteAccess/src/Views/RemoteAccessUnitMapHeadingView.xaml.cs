/*
 * Map heading view that passes its region context to the shared unit view model on Loaded and
 * releases it on Unloaded. The model's subscription to the entry root therefore lasts only while
 * the view is shown.
 */
using System.Windows;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.RemoteAccess.Views
{
    internal partial class RemoteAccessUnitMapHeadingView
    {
        public RemoteAccessUnitMapHeadingView()
        {
            InitializeComponent();
            Loaded += RemoteAccessUnitMapHeadingView_Loaded;
            Unloaded += RemoteAccessUnitMapHeadingView_Unloaded;
        }

        private void RemoteAccessUnitMapHeadingView_Loaded(object sender, RoutedEventArgs e)
        {
            var context = RegionContext.GetObservableContext(this);
            Model.ViewLoaded(context);
        }

        private void RemoteAccessUnitMapHeadingView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        /// <summary>
        /// Unity injects the model through this property, which stores it as the DataContext used
        /// by the bindings.
        /// </summary>
        [Dependency]
        public RemoteAccessUnitViewModel Model
        {
            get { return DataContext as RemoteAccessUnitViewModel; }
            set { DataContext = value; }
        }

    }
}
