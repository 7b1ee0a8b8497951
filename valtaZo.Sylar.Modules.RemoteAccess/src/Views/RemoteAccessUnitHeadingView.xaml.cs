/*
 * Unit heading view with the same lifecycle. On Loaded it passes its observable region context to
 * the injected view model, which subscribes and loads entries, and on Unloaded it lets the model
 * unsubscribe.
 */
using System.Windows;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.RemoteAccess.Views
{
    internal partial class RemoteAccessUnitHeadingView
    {
        public RemoteAccessUnitHeadingView()
        {
            InitializeComponent();
            Loaded += RemoteAccessUnitHeadingView_Loaded;
            Unloaded += RemoteAccessUnitHeadingView_Unloaded;
        }

        private void RemoteAccessUnitHeadingView_Loaded(object sender, RoutedEventArgs e)
        {
            var context = RegionContext.GetObservableContext(this);
            Model.ViewLoaded(context);
        }

        private void RemoteAccessUnitHeadingView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        /// <summary>
        /// Set by Unity when the view is built; the getter returns null if the DataContext is later
        /// replaced by another type.
        /// </summary>
        [Dependency]
        public RemoteAccessUnitViewModel Model
        {
            get { return DataContext as RemoteAccessUnitViewModel; }
            set { DataContext = value; }
        }

    }
}
