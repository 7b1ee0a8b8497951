using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using Microsoft.Practices.Unity;

using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views {
    /// <summary>
    /// This class includes the logic for pams server defect reports table view.
    /// </summary>
    internal partial class DefectReportTableView : UserControl, IProvideHeader {
        #region Constructor / Destructor
        public DefectReportTableView() {
            InitializeComponent();
        }

        private void entity_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            ActivateCommand.Execute((sender as FrameworkElement).DataContext, sender as IInputElement);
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
        /// Returns the header for defect reports table.
        /// </summary>
        public object HeaderInfo {
            get {
                return "Defect reports";
            }
        }

        #endregion
    }
}
