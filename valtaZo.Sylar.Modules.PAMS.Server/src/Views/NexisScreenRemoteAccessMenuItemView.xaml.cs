/*
 * Menu-item code-behind that passes the Prism region context to its view model on Loaded and calls
 * ViewUnloaded on Unloaded.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Practices.Unity;

    /// <summary>
    /// Interaction logic for NexisScreenRemoteAccessMenuItemView.xaml
    /// </summary>
    public partial class NexisScreenRemoteAccessMenuItemView : MenuItem
    {
        public NexisScreenRemoteAccessMenuItemView()
        {
            InitializeComponent();
            Loaded += View_Loaded;
            Unloaded += View_Unloaded;
        }

        void View_Loaded(object sender, RoutedEventArgs e)
        {
            var context = RegionContext.GetObservableContext(this);
            Model.ViewLoaded(context);
        }

        void View_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        /// <summary>
        /// Unity injects the model, which is stored as the DataContext so XAML bindings resolve
        /// against it.
        /// </summary>
        [Dependency]
        public NexisScreenRemoteAccessMenuItemViewModel Model
        {
            get { return DataContext as NexisScreenRemoteAccessMenuItemViewModel; }
            set { DataContext = value; }
        }
    }
}
