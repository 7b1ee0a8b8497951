namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    using System.Windows.Controls;

    using Infrastructure;

    using Microsoft.Practices.Unity;

    /// <summary>
    /// Interaction logic for LiveDataTableView.xaml
    /// </summary>
    internal partial class LiveDataTableView : UserControl, IProvideHeader
    {
        public LiveDataTableView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the instance of the ServerRoot
        /// </summary>
        [Dependency]
        public ServerRoot Model
        {
            get
            {
                return this.DataContext as ServerRoot;
            }

            set
            {
                this.DataContext = value;
            }
        }

        /// <summary>
        /// Returns the header of the table.
        /// </summary>
        public object HeaderInfo => "Live data";
    }
}
