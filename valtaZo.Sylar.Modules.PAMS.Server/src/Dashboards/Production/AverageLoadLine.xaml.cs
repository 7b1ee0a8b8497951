/*
 * Code-behind for the average load chart. Unity injects the view model through Model, which simply
 * wraps DataContext. On load, the view takes the device from its visual parent's DataContext and
 * the region's observable timeline context, passes both to the model, and redraws the chart
 * whenever the model raises RefreshEvent; on unload it undoes both steps. Mouse moves over the
 * value-axis border send the pointer height to the model, which turns it into a chart value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    public partial class AverageLoadLine : UserControl
    {
        public AverageLoadLine()
        {
            InitializeComponent();

            Loaded += AverageLoadLineView_Loaded;
            Unloaded += AverageLoadLineView_Unloaded;
        }

        private void AverageLoadLineView_Loaded(object sender, RoutedEventArgs e)
        {
            // The visual parent must be a FrameworkElement; if its DataContext is not a Device,
            // null is passed on.
            var device = ((FrameworkElement)this.VisualParent).DataContext as Device;
            ObservableObject<object> timelineStateContext = RegionContext.GetObservableContext(this) as ObservableObject<object>;
            Model.ViewLoaded(device, timelineStateContext);
            Model.RefreshEvent += Model_RefreshEvent;
        }


        private void AverageLoadLineView_Unloaded(object sender, RoutedEventArgs e)
        {
            this.Model.ViewUnloaded();
            Model.RefreshEvent -= Model_RefreshEvent;
        }

        void Model_RefreshEvent(object sender, EventArgs e)
        {
            // Forces the chart to redraw and lay itself out again at once, after the model has
            // changed its data.
            _chart.InvalidateVisual();
            _chart.UpdateLayout();
        }


        [Dependency]
        public AverageLoadLineViewModel Model
        {
            get { return DataContext as AverageLoadLineViewModel; }
            set { DataContext = value; }
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            //Get the mouse position within the axis border height
            var p = e.GetPosition(_valueAtMousePosition);
            Model.MousePosition = p.Y;

            // Y is measured downward from the top of the border, so the model inverts it against
            // the border height.
            Model.CalculateValueAtMousePosition(_valueAtMousePosition.ActualHeight, p.Y);
        }
    }
}
