/*
 * Timeline of timed status records for one device, wired like the events timeline. On load it
 * passes the Device from its visual parent's DataContext, together with the region's observable
 * context, to the injected TimedStatusHistoryTimelineViewModel; on unload it tells the model to
 * release. Each panel's date range is bound in code to the model's TimelineState. Hovering over a
 * record writes it into Root.Instance.HighlightedObject, a single click toggles its IsSelected
 * flag and a double click runs ActivateCommand.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using Xceed.Wpf.Toolkit;
using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Interaction logic for TimedStatusHistoryTimelineView.xaml
    /// </summary>
    internal partial class TimedStatusHistoryTimelineView : UserControl
    {
        public TimedStatusHistoryTimelineView()
        {
            InitializeComponent();

            Loaded += TimedStatusHistoryTimelineView_Loaded;
            Unloaded += TimedStatusHistoryTimelineView_Unloaded;
        }

        private void TimedStatusHistoryTimelineView_Loaded(object sender, RoutedEventArgs e)
        {
            var device = (VisualParent as FrameworkElement).DataContext as Device;
            var context = RegionContext.GetObservableContext(this);

            Model.ViewLoaded(device, context);
        }

        private void TimedStatusHistoryTimelineView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        private void TimelinePanel_Loaded(object sender, RoutedEventArgs e)
        {
            // The binding is made in code with the model as its explicit source rather than the
            // panel's inherited DataContext.
            var panel = sender as TimelinePanel;
            (sender as TimelinePanel).SetBinding(TimelinePanel.BeginDateProperty, new Binding
            {
                Source = Model,
                Path = new System.Windows.PropertyPath("TimelineState.UtcStartTime")
            });
            panel.SetBinding(TimelinePanel.EndDateProperty, new Binding
            {
                Source = Model,
                Path = new System.Windows.PropertyPath("TimelineState.UtcEndTime")
            });
        }

        private void TimedStatusRecord_MouseEnter(object sender, MouseEventArgs e)
        {
            // The highlight goes through the static Root.Instance, while the events timeline uses
            // a Root injected through its constructor.
            Root.Instance.HighlightedObject = (sender as FrameworkElement).DataContext as TimedStatusRecord;
        }

        private void TimedStatusRecord_MouseLeave(object sender, MouseEventArgs e)
        {
            Root.Instance.HighlightedObject = null;
        }

        private void TimedStatusRecord_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var state = (sender as FrameworkElement).DataContext as TimedStatusRecord;
            
            // A single click toggles only this record's own IsSelected flag, without
            // SelectionHelper. The sender's DataContext must be a TimedStatusRecord, and the click
            // is always marked handled.
            if (e.ClickCount > 1)
                ActivateCommand.Execute(state, sender as IInputElement);
            else
                state.IsSelected = !state.IsSelected;

            e.Handled = true;
        }

        [Dependency]
        public TimedStatusHistoryTimelineViewModel Model
        {
            get { return DataContext as TimedStatusHistoryTimelineViewModel; }
            set { DataContext = value; }
        }
    }
}
