/*
 * Code-behind for a header control that keeps its view model in DataContext: Unity injects a
 * MachinePosesTableViewModel through Model after construction, so the XAML bindings resolve
 * against that instance.
 */
using System.Windows;
using System.Windows.Controls;

using Microsoft.Practices.Unity;

using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views {
    /// <summary>
    /// Interaction logic for MachinePosesTableHeader.xaml
    /// </summary>
    public partial class MachinePosesTableHeader : UserControl {
        #region Constructor / Destructor
        public MachinePosesTableHeader() {
            InitializeComponent();
        }

        #endregion
        #region Properties / Variables

        /// <summary>
        /// Returns the view model instance.
        /// </summary>
        [Dependency]
        public MachinePosesTableViewModel Model {
            get {
                return DataContext as MachinePosesTableViewModel;
            }
            set {
                // Assigning the model replaces DataContext, which nested elements inherit for
                // their bindings.
                DataContext = value;
            }
        }

        #endregion
    }
}
