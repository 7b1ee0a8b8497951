/*
 * Status control whose Loaded and Unloaded events start and stop the injected view model's
 * watching of server state. Unity sets Model, which is the DataContext the markup binds to.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;


namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Interaction logic for PamsServerStatusView.xaml
    /// </summary>
    internal partial class PamsServerStatusView : UserControl
    {
        public PamsServerStatusView()
        {
            InitializeComponent();
            Loaded += PamsServerStatusView_Loaded;
            Unloaded += PamsServerStatusView_Unloaded;
        }


        private void PamsServerStatusView_Loaded(object sender, RoutedEventArgs e)
        {
            // ViewLoaded also computes the first status, so the display is current as soon as the
            // control appears.
            Model.ViewLoaded();
        }


        private void PamsServerStatusView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }


        [Dependency]
        public PamsServerStatusViewModel Model
        {
            get { return DataContext as PamsServerStatusViewModel; }
            set { DataContext = value; }
        }
    }
}
