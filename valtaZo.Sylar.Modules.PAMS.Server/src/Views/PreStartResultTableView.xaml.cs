using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views {

    internal partial class PreStartResultTableView: UserControl, IProvideHeader {

        /// <summary>
        /// Initializes a new instance of the <see cref="PreStartResultTableView"/> class.
        /// </summary>
        public PreStartResultTableView() {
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

        /// <summary>
        /// Gets the header.
        /// </summary>
        /// <value>The header.</value>
        public object HeaderInfo {
            get { return "PreStart Results"; }
        }

        private void entity_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            ActivateCommand.Execute((sender as System.Windows.FrameworkElement).DataContext, sender as System.Windows.IInputElement);
        }
    }
}
