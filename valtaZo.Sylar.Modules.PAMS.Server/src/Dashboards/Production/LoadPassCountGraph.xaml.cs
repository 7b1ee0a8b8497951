/*
 * Hosts the load pass count chart and ties its view model to the control's time in the visual
 * tree. Unity supplies the view model through Model, which lives in DataContext so the XAML
 * bindings see it. On Loaded the control reads the device from its visual parent's DataContext and
 * the timeline region context, passes both to the view model, and then listens for RefreshEvent to
 * redraw the chart. Unloaded releases the view model and drops that subscription. The timeline
 * panel's begin and end dates are bound in code to the view model's timeline state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{

    /// <summary>
    /// Interaction logic for LoadPassCountGraph.xaml
    /// </summary>
    public partial class LoadPassCountGraph : UserControl
    {
        public LoadPassCountGraph()
        {
            this.InitializeComponent();
            this.Loaded += LoadPassCountGraph_Loaded;
            this.Unloaded += LoadPassCountGraph_Unloaded;
        }


        /// <summary>
        /// Detaching RefreshEvent here stops the view model from calling back into a control that
        /// has left the tree.
        /// </summary>
        private void LoadPassCountGraph_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
            Model.RefreshEvent -= Model_RefreshEvent;
        }

        private void LoadPassCountGraph_Loaded(object sender, RoutedEventArgs e)
        {
            // The device is whatever the parent's DataContext holds; a value that is not a Device
            // is passed on as null.
            var device = (VisualParent as FrameworkElement).DataContext as Device;
            var timeLineContext = RegionContext.GetObservableContext(this);
            // The model is loaded before RefreshEvent is subscribed.
            Model.ViewLoaded(device, timeLineContext);
            Model.RefreshEvent += Model_RefreshEvent;
        }

        private void Model_RefreshEvent(object sender, EventArgs e)
        {
            // Forces the chart to re-render and then re-measure at once, rather than waiting for
            // the next layout pass.
            _chart.InvalidateVisual();
            _chart.UpdateLayout();
        }


        /// <summary>
        /// Unity sets this after construction; the getter yields null whenever DataContext holds a
        /// different type.
        /// </summary>
        [Dependency]
        public LoadPassCountGraphViewModel Model
        {
            get => DataContext as LoadPassCountGraphViewModel;
            set => DataContext = value;
        }


        private void TimelinePanel_Loaded(object sender, RoutedEventArgs e)
        {
            var tlp = sender as Xceed.Wpf.Toolkit.TimelinePanel;
            (sender as Xceed.Wpf.Toolkit.TimelinePanel).SetBinding(Xceed.Wpf.Toolkit.TimelinePanel.BeginDateProperty, new System.Windows.Data.Binding() { Source = Model, Path = new PropertyPath(nameof(LoadPassCountGraphViewModel.TimelineState) + "." + nameof(LoadPassCountGraphViewModel.TimelineState.UtcStartTime)) });
            // The binding paths are built with nameof, giving "TimelineState.UtcStartTime" and
            // "TimelineState.UtcEndTime" against Model as the explicit source.
            tlp.SetBinding(Xceed.Wpf.Toolkit.TimelinePanel.EndDateProperty, new System.Windows.Data.Binding() { Source = Model, Path = new PropertyPath(nameof(LoadPassCountGraphViewModel.TimelineState) + "." + nameof(LoadPassCountGraphViewModel.TimelineState.UtcEndTime)) });
        }
    }
}
