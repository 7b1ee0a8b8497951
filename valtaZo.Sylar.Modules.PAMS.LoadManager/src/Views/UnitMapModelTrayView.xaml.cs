/*
 * Connects the map tray view to a Unity-injected UnitMapModelTrayViewModel kept as its
 * DataContext. Loaded passes the Prism region context observable to ViewLoaded, and Unloaded calls
 * ViewUnloaded, so the model holds its subscriptions and reference counters only while the view is
 * in the visual tree.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager.Views
{
    /// <summary>
    /// Interaction logic for UnitMapModelTrayView.xaml
    /// </summary>
    public partial class UnitMapModelTrayView : UserControl
    {
        public UnitMapModelTrayView()
        {
            InitializeComponent();
            Loaded += UnitMapModelTrayView_Loaded;
            Unloaded += UnitMapModelTrayView_Unloaded;
        }

        private void UnitMapModelTrayView_Loaded(object sender, RoutedEventArgs e)
        {
            var context = RegionContext.GetObservableContext(this);
            Model.ViewLoaded(context);
        }

        private void UnitMapModelTrayView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        [Dependency]
        public UnitMapModelTrayViewModel Model
        {
            get { return this.DataContext as UnitMapModelTrayViewModel; }
            set { this.DataContext = value; }
        }
    }
}
