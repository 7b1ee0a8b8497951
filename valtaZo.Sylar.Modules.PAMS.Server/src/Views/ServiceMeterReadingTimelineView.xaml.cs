/*
 * Code-behind for a timeline strip of service meter readings. On Loaded it passes the device from
 * the parent element's DataContext and the Prism region context to the injected view model. On
 * Unloaded it tells the model to detach, and it binds a timeline panel's date range to the model's
 * timeline state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.Toolkit;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    [ViewSortHint("100")]
    public partial class ServiceMeterReadingTimelineView : UserControl
    {
        private Root _root;

        public ServiceMeterReadingTimelineView(Root root)
        {
            _root = root;
            InitializeComponent();

            Loaded += ServiceMeterReadingTimelineView_Loaded;
            Unloaded += ServiceMeterReadingTimelineView_Unloaded;
        }

        #region Implementation

        /// <summary>
        /// The device comes from VisualParent's DataContext, so this view depends on being placed
        /// under an element whose data is the Device.
        /// </summary>
        private void ServiceMeterReadingTimelineView_Loaded(object sender, RoutedEventArgs e)
        {
            var device = (VisualParent as FrameworkElement).DataContext as Device;
            var observableContext = RegionContext.GetObservableContext(this);
            Model.ViewLoaded(device, observableContext);
        }

        private void ServiceMeterReadingTimelineView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        /// <summary>
        /// Binds the panel's begin and end dates to the model's TimelineState.UtcStartTime and
        /// UtcEndTime with Model as source, so the panel follows the model's visible window. It
        /// needs Model to be injected before the panel loads.
        /// </summary>
        private void TimelinePanel_Loaded(object sender, RoutedEventArgs e)
        {
            var timelinepanel = sender as TimelinePanel;
            (sender as TimelinePanel).SetBinding(TimelinePanel.BeginDateProperty, new Binding { Source = Model, Path = new PropertyPath("TimelineState.UtcStartTime") });
            timelinepanel.SetBinding(TimelinePanel.EndDateProperty, new Binding { Source = Model, Path = new PropertyPath("TimelineState.UtcEndTime") });
        }
        #endregion

        #region Properties

        /// <summary>
        /// Unity sets this by property injection; the model lives only in DataContext, so any other
        /// DataContext makes the getter return null.
        /// </summary>
        [Dependency]
        public ServiceMeterReadingTimelineViewModel Model
        {
            get { return DataContext as ServiceMeterReadingTimelineViewModel; }
            set { DataContext = value; }
        }

        #endregion
    }
}
