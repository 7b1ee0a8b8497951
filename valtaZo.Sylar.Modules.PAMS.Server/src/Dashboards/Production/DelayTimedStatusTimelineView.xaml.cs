/*
 * Code-behind that passes its host's device and the region's timeline context to the injected view
 * model on load and releases the model on unload. It also binds the timeline panel's begin and end
 * dates to the model's timeline window.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Unity;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;
using Xceed.Wpf.Toolkit;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    /// <summary>
    /// Interaction logic for DelayTimedStatusTimelineView.xaml
    /// </summary>
    public partial class DelayTimedStatusTimeline : UserControl
    {
        public DelayTimedStatusTimeline()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(DelayTimedStatusTimelineView_Loaded);
            this.Unloaded += new RoutedEventHandler(DelayTimedStatusTimelineView_Unloaded);
        }

        private void DelayTimedStatusTimelineView_Loaded(Object sender, RoutedEventArgs e)
        {
            // Takes the device from the visual parent's DataContext, because this control's own
            // DataContext is the view model.
            var device = (this.VisualParent as FrameworkElement).DataContext as Device;
            var timelineStateContext = Microsoft.Practices.Prism.Regions.RegionContext.GetObservableContext(this);
            Model.ViewLoaded(device, timelineStateContext);
        }

        private void DelayTimedStatusTimelineView_Unloaded(Object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        private void TimelinePanel_Loaded(object sender, RoutedEventArgs e)
        {
            // Binding both dates to the model's TimelineState keeps the panel in step when the
            // window moves.
            var tp = sender as TimelinePanel;

            (sender as TimelinePanel).SetBinding(TimelinePanel.BeginDateProperty, new Binding() { Source = this.Model, Path = new PropertyPath("TimelineState.UtcStartTime") });
            tp.SetBinding(TimelinePanel.EndDateProperty, new Binding() { Source = this.Model, Path = new PropertyPath("TimelineState.UtcEndTime") });
        }

        /// <summary>
        /// Unity injects the view model through this property, and setting it makes the model the
        /// DataContext for the XAML bindings.
        /// </summary>
        [Microsoft.Practices.Unity.Dependency]
        public DelayTimedStatusTimelineViewModel Model
        {
            get { return this.DataContext as DelayTimedStatusTimelineViewModel; }
            set { this.DataContext = value; }
        }
    }
}
