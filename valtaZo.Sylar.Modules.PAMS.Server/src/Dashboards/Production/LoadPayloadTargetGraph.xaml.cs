/*
 * Hosts the load payload target chart with the same Loaded and Unloaded lifecycle as the other
 * dashboard charts. The device from the visual parent's DataContext and the timeline region
 * context go to the view model, whose RefreshEvent triggers a chart redraw. The control also
 * tracks the mouse. Each move reports the pointer's Y offset within _valueAtMousePosition,
 * together with that element's height, so the view model can work out the value at that height.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    /// <summary>
    /// Interaction logic for LoadPayloadTargetGraph.xaml
    /// </summary>
    public partial class LoadPayloadTargetGraph : UserControl
    {
        public LoadPayloadTargetGraph()
        {
            this.InitializeComponent();
            this.Loaded += LoadPayloadTargetGraphView_Loaded;
            this.Unloaded += LoadPayloadTargetGraphView_Unloaded;
        }

       


        


        private void LoadPayloadTargetGraphView_Loaded(object sender, RoutedEventArgs e)
        {
            // A parent DataContext that is not a Device is passed on as null.
            var device = (VisualParent as FrameworkElement).DataContext as Device;
            var timeLineContext = RegionContext.GetObservableContext(this);
            Model.ViewLoaded(device, timeLineContext);
            Model.RefreshEvent += Model_RefreshEvent;
        }

      
        private void LoadPayloadTargetGraphView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing keeps refreshes from reaching a control that is no longer shown.
            Model.ViewUnloaded();
            Model.RefreshEvent -= Model_RefreshEvent;
        }



        private void Model_RefreshEvent(object sender, EventArgs e)
        {
            _chart.InvalidateVisual();
            _chart.UpdateLayout();
        }

        [Dependency]
        public LoadPayloadTargetGraphViewModel Model
        {
            // Yields null when DataContext holds another type.
            get => DataContext as LoadPayloadTargetGraphViewModel;
            set => DataContext = value;
        }

        private void OnMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The position is measured relative to _valueAtMousePosition, so Y is 0 at that
            // element's top edge and grows downward.
            var pos = e.GetPosition(_valueAtMousePosition);

            // MousePosition is set before the calculation so the model holds the same Y it
            // computes from.
            Model.MousePosition = pos.Y;
            Model.CalculateValueAtMousePosition(_valueAtMousePosition.ActualHeight, pos.Y);
        }
    }
}
