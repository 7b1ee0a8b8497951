/*
 * Code-behind for a WPF user control that keeps its ActiveEventNavigatorHeaderViewModel as the
 * DataContext, with Unity injecting it through the Model property. It forwards the control's
 * Loaded and Unloaded events to the model's ViewLoaded and ViewUnloaded.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Practices.Unity;

    /// <summary>
    /// Interaction logic for ActiveEventNavigatorHeader.xaml
    /// </summary>
    public partial class ActiveEventNavigatorHeaderView : UserControl
    {
        public ActiveEventNavigatorHeaderView()
        {
            this.InitializeComponent();
            this.Loaded += MessageHistoryNavigatorHeader_Loaded;
            this.Unloaded += MessageHistoryNavigatorHeader_Unloaded;
        }


        private void MessageHistoryNavigatorHeader_Loaded(object sender, RoutedEventArgs e)
        {
            // Model must be set before the control loads: if DataContext holds no such model, the
            // getter yields null and this call throws.
            this.Model.ViewLoaded();
        }


        private void MessageHistoryNavigatorHeader_Unloaded(object sender, RoutedEventArgs e)
        {
            this.Model.ViewUnloaded();
        }


        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        /// <value>The model.</value>
        [Dependency]
        public ActiveEventNavigatorHeaderViewModel Model
        {
            get { return this.DataContext as ActiveEventNavigatorHeaderViewModel; }
            set { this.DataContext = value; }
        }
    }
}
