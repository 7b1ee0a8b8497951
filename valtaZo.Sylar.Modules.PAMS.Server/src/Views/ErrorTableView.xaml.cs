using System.Windows.Controls;
using System.Windows;

using Microsoft.Practices.Unity;

using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views {
    /// <summary>
    /// Interaction logic for ErrorTableView.xaml
    /// </summary>
    internal partial class ErrorTableView : UserControl, IProvideHeader {
        #region Constructor / Destructor
        public ErrorTableView() {
            InitializeComponent();
        }

        #endregion

        #region Properties / Variables

        /// <summary>
        /// Returns the view model instance.
        /// </summary>
        [Dependency]
        public ServerRoot Model {
            get {
                return DataContext as ServerRoot;
            }
            set {
                DataContext = value;
            }
        }

        /// <summary>
        /// Returns the header for error table.
        /// </summary>
        public object HeaderInfo {
            get {
                return "Errors";
            }
        }

        #endregion
    }
}
