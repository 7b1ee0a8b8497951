/*
 * Hosts the load pass weight chart using the same lifecycle as the other dashboard charts. Unity
 * injects the view model into Model, stored as DataContext. On Loaded the device from the visual
 * parent's DataContext and the timeline region context go to ViewLoaded, and then RefreshEvent is
 * subscribed so the chart redraws. Unloaded calls ViewUnloaded and unsubscribes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    /// <summary>
    /// Interaction logic for LoadPassWeightGraph.xaml
    /// </summary>
    public partial class LoadPassWeightGraph : UserControl
    {
        public LoadPassWeightGraph()
        {
            this.InitializeComponent();
            this.Loaded += LoadPassWeightGraph_Loaded;
            this.Unloaded += LoadPassWeightGraph_Unloaded;
        }

      

        private void LoadPassWeightGraph_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
            // Unsubscribing stops refreshes from reaching a control no longer shown.
            Model.RefreshEvent -= Model_RefreshEvent;
        }

        private void LoadPassWeightGraph_Loaded(object sender, RoutedEventArgs e)
        {
            // A parent DataContext that is not a Device is passed on as null.
            var device = (VisualParent as FrameworkElement).DataContext as Device;
            var timeLineContext = RegionContext.GetObservableContext(this);
            Model.ViewLoaded(device, timeLineContext);
            Model.RefreshEvent += Model_RefreshEvent;
        }

        private void Model_RefreshEvent(object sender, EventArgs e)
        {
            // Redraws and re-measures the chart immediately after the model refreshes.
            _chart.InvalidateVisual();
            _chart.UpdateLayout();
        }


        [Dependency]
        public LoadPassWeightGraphViewModel Model
        {
            // Yields null when DataContext holds another type.
            get => DataContext as LoadPassWeightGraphViewModel;
            set => DataContext = value;
        }
    }
}
