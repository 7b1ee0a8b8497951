using System.Windows.Controls;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views {

    /// <summary>
    /// Interaction logic for TimedStatusHistoryTableHeader.xaml
    /// </summary>
    public partial class TimedStatusHistoryTableHeader: UserControl {

        /// <summary>
        /// Initializes a new instance of the <see cref="TimedStatusHistoryTableHeader"/> class.
        /// </summary>
        public TimedStatusHistoryTableHeader() {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        /// <value>The model.</value>
        [Dependency]
        public ServerRoot Model {
            set { DataContext = value; }
            get { return DataContext as ServerRoot; }
        }
    }
}
