/*
 * Code-behind for a header control that keeps its view model in DataContext: Unity injects a
 * ServerRoot through the Model property after construction, and the XAML bindings then resolve
 * against it.
 */
using System.Windows;
using System.Windows.Controls;

using Microsoft.Practices.Unity;

using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views {
    /// <summary>
    /// Interaction logic for EventsTableHeader.xaml
    /// </summary>
    public partial class EventsTableHeader : UserControl {
        #region Constructor / Destructor
        public EventsTableHeader() {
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
                // Yields null if DataContext is unset or holds something other than a ServerRoot.
                return DataContext as ServerRoot;
            }
            set {
                DataContext = value;
            }
        }

        #endregion
    }
}
