using System.Windows.Controls;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views {

    internal partial class ServiceMeterHistoryTableView: UserControl, IProvideHeader {

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceMeterHistoryTableView"/> class.
        /// </summary>
        public ServiceMeterHistoryTableView() {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the header.
        /// </summary>
        /// <value>The header.</value>
        public object HeaderInfo {
            get { return "SMU history"; }
        }
    }
}
