/*
 * Code-behind for the position fix type tool control. On Loaded it hands the Prism region context
 * to the injected view model, without a device, and on Unloaded it calls ViewUnloaded. A hyperlink
 * click collapses the control.
 */
using System.Windows;
using System.Windows.Controls;

using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    public partial class ShowPositionFixTypeUnitTimelineToolView : UserControl
    {
        public ShowPositionFixTypeUnitTimelineToolView()
        {
            InitializeComponent();

            Loaded += ShowEventsUnitTimelineTool_Loaded;
            Unloaded += ShowEventsUnitTimelineTool_Unloaded;
        }

        /// <summary>
        /// Unity injects the model as a property; it is kept in DataContext, so the getter returns
        /// null if DataContext holds another type.
        /// </summary>
        [Dependency]
        public ShowPositionFixTypeUnitTimelineToolViewModel Model
        {
            get { return DataContext as ShowPositionFixTypeUnitTimelineToolViewModel; }
            set { DataContext = value; }
        }

        #region Implementation

        private void ShowEventsUnitTimelineTool_Loaded(object sender, RoutedEventArgs e)
        {
            var observableContext = RegionContext.GetObservableContext(this);
            Model.ViewLoaded(observableContext);
        }

        private void ShowEventsUnitTimelineTool_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        #region Event Handlers

        /// <summary>
        /// Collapses this control only; the model and its command are left untouched.
        /// </summary>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Collapsed;
        }

        #endregion
        #endregion
    }
}
