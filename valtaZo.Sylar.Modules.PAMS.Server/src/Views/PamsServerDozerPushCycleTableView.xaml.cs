using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views {
    /// <summary>
    /// This class includes the logic for pams server dozer push cycles table view.
    /// </summary>
    internal partial class PamsServerDozerPushCycleTableView : UserControl, IProvideHeader {
        #region Constructor / Destructor
        public PamsServerDozerPushCycleTableView() {
            InitializeComponent();
        }

        private void entity_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            ActivateCommand.Execute((sender as FrameworkElement).DataContext, sender as IInputElement);
        }

        #endregion

        #region Properties / Variables

        /// <summary>
        /// Returns the header for dozer push cycles table.
        /// </summary>
        public object HeaderInfo {
            get {
                return "Dozer push cycles";
            }
        }

        #endregion
    }
}
