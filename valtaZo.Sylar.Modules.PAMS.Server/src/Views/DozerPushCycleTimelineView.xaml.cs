/*
 * Timeline background control that shows a device's dozer push cycles and lets the user hover
 * over, select and activate them. On load it passes the parent element's Device and the region
 * context to the injected view model. Each timeline panel binds its date range to the view model's
 * timeline state. Hovering sets the global highlighted object, a single click toggles a cycle's
 * selection, and a double click runs the shared activate command.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Infrastructure;
using Xceed.Wpf.Toolkit;
using static valtaZo.Sylar.Infrastructure.Commands;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Timeline background showing the dozer push cycles of a device.
    /// </summary>
    internal partial class DozerPushCycleTimelineView : UserControl
    {
        public DozerPushCycleTimelineView()
        {
            InitializeComponent();
            // The device comes from the visual parent's DataContext, so the control must sit
            // inside an element whose DataContext is a Device.
            Loaded += (s, e) => Model.ViewLoaded((VisualParent as FrameworkElement).DataContext as Device, RegionContext.GetObservableContext(this));
            Unloaded += (s, e) => Model.ViewUnloaded();
        }

        [Dependency]
        public DozerPushCycleTimelineViewModel Model
        {
            get { return DataContext as DozerPushCycleTimelineViewModel; }
            set { DataContext = value; }
        }

        private void TimelinePanel_Loaded(object sender, RoutedEventArgs e)
        {
            var panel = (TimelinePanel)sender;
            panel.SetBinding(TimelinePanel.BeginDateProperty, new Binding("TimelineState.UtcStartTime") { Source = Model });
            panel.SetBinding(TimelinePanel.EndDateProperty, new Binding("TimelineState.UtcEndTime") { Source = Model });
        }

        private void DozerPushCycle_MouseEnter(object sender, MouseEventArgs e)
        {
            Root.Instance.HighlightedObject = (sender as FrameworkElement).DataContext as DozerPushCycle;
        }

        private void DozerPushCycle_MouseLeave(object sender, MouseEventArgs e)
        {
            Root.Instance.HighlightedObject = null;
        }

        private void DozerPushCycle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicks on elements whose DataContext is not a push cycle are ignored and left
            // unhandled.
            if ((sender as FrameworkElement).DataContext is DozerPushCycle cycle)
            {
                if (e.ClickCount > 1)
                    ActivateCommand.Execute(cycle, sender as IInputElement);
                else
                    cycle.IsSelected = !cycle.IsSelected;
                // Marking the event handled keeps the click from bubbling further up the element
                // tree.
                e.Handled = true;
            }
        }
    }
}
