/*
 * WPF header control whose DataContext is its view model; Unity sets it through the [Dependency]
 * Model property. Loaded and Unloaded are forwarded to ViewLoaded and ViewUnloaded, so the model
 * listens for updates only while the control is loaded.
 */
using Microsoft.Practices.Unity;
using System.Windows;
using System.Windows.Controls;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views.Navigators.EventNavigator
{
    /// <summary>
    /// Interaction logic for EventNavigatorHeader.xaml
    /// </summary>
    public partial class EventNavigatorHeader : UserControl
    {
        public EventNavigatorHeader()
        {
            InitializeComponent();
            Loaded += EventNavigatorHeader_Loaded;
            Unloaded += EventNavigatorHeader_Unloaded;
        }

        [Dependency]
        public EventNavigatorHeaderViewModel Model
        {
            // Returns null if the DataContext is anything other than this view model type.
            get { return DataContext as EventNavigatorHeaderViewModel; }
            set { DataContext = value; }
        }

        private void EventNavigatorHeader_Loaded(object sender, RoutedEventArgs e)
        {
            Model.ViewLoaded();
        }

        private void EventNavigatorHeader_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }
    }
}
