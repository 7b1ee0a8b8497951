namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Practices.Unity;
    using valtaZo.Sylar.Infrastructure;
    using static valtaZo.Sylar.Infrastructure.Commands;

    /// <summary>
    /// Interaction logic for LoaderLoadCycleTableView.xaml
    /// </summary>
    internal partial class LoaderLoadCycleTableView : UserControl, IProvideHeader
    {
        /// <summary>
        /// Initializes a new instance of class <see cref="LoaderLoadCycleTableView"/>.
        /// </summary>
        public LoaderLoadCycleTableView()
        {
            this.InitializeComponent();
            this.Loaded += LoaderLoadCycleTableView_Loaded;
        }


        /// <summary>
        /// Handles the Loaded event of the LoaderLoadCycleTableView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void LoaderLoadCycleTableView_Loaded(object sender, RoutedEventArgs e)
        {
        }


        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        /// <value>The model.</value>
        [Dependency]
        public ServerRoot Model
        {
            get { return this.DataContext as ServerRoot; }
            set { this.DataContext = value; }
        }


        /// <summary>
        /// Gets the header for the tab.
        /// </summary>
        /// <value>The information.</value>
        public object HeaderInfo
        {
            get
            {
                return "Loader load cycles";
            }
        }


        /// <summary>
        /// Handles the MouseDoubleClick event of the entity control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs" /> instance containing the event data.</param>
        private void entity_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ActivateCommand.Execute((sender as FrameworkElement).DataContext, sender as IInputElement);
        }
    }
}
