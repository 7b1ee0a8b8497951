using System.Windows.Controls;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views {

    /// <summary>
    /// Interaction logic for PositionHistoryTableHeader.xaml
    /// </summary>
    public partial class PositionHistoryTableHeader: UserControl {

        /// <summary>
        /// Initializes a new instance of the <see cref="PositionHistoryTableHeader"/> class.
        /// </summary>
        public PositionHistoryTableHeader() {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        /// <value>The model.</value>
        [Dependency]
        public PositionHistoryTableViewModel Model {
            set { DataContext = value; }
            get { return DataContext as PositionHistoryTableViewModel; }
        }
    }
}
