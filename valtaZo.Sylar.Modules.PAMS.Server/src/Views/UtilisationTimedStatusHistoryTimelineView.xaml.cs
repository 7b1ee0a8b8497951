/*
 * Code-behind for a timeline of a device's utilisation records. It wires load and unload to the
 * view model like the other device timelines and binds the panel's date range to the timeline
 * state. It also handles the mouse on each record: hovering sets Root.Instance.HighlightedObject,
 * a single press toggles selection, and a double press runs ActivateCommand.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using valtaZo.Sylar.Infrastructure;
using Xceed.Wpf.Toolkit;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal partial class UtilisationTimedStatusHistoryTimelineView : UserControl
    {
        public UtilisationTimedStatusHistoryTimelineView()
        {
            InitializeComponent();

            Loaded += UtilisationTimedStatusHistoryTimelineView_Loaded;
            Unloaded += UtilisationTimedStatusHistoryTimelineView_Unloaded;
        }

        /// <summary>
        /// The device comes from VisualParent's DataContext together with the Prism region context,
        /// and both go to the model's ViewLoaded.
        /// </summary>
        private void UtilisationTimedStatusHistoryTimelineView_Loaded(object sender, RoutedEventArgs e)
        {
            var device = (VisualParent as FrameworkElement).DataContext as Device;
            var observableContext = RegionContext.GetObservableContext(this);
            Model.ViewLoaded(device, observableContext);
        }

        private void UtilisationTimedStatusHistoryTimelineView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        /// <summary>
        /// Ties the panel's begin and end dates to the model's TimelineState start and end by
        /// binding, with Model as source, so Model must be set when the panel loads.
        /// </summary>
        private void TimelinePanel_Loaded(object sender, RoutedEventArgs e)
        {
            var timelinepanel = sender as TimelinePanel;
            (sender as TimelinePanel).SetBinding(TimelinePanel.BeginDateProperty, new Binding { Source = Model, Path = new PropertyPath("TimelineState.UtcStartTime") });
            timelinepanel.SetBinding(TimelinePanel.EndDateProperty, new Binding { Source = Model, Path = new PropertyPath("TimelineState.UtcEndTime") });
        }

        private void TimedStatusRecord_MouseEnter(object sender, MouseEventArgs e)
        {
            // Stores the record under the pointer in Root.Instance.HighlightedObject; data that is
            // not a TimedStatusRecord yields null. MouseLeave sets it back to null.
            Root.Instance.HighlightedObject = (sender as FrameworkElement).DataContext as TimedStatusRecord;
        }

        private void TimedStatusRecord_MouseLeave(object sender, MouseEventArgs e)
        {
            Root.Instance.HighlightedObject = null;
        }

        /// <summary>
        /// WPF raises this once per press with ClickCount counting up. A double click therefore
        /// first toggles selection at ClickCount 1 and then activates at 2. Setting Handled stops
        /// the press from bubbling to parent elements.
        /// </summary>
        private void TimedStatusRecord_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var ent = (sender as FrameworkElement).DataContext as TimedStatusRecord;
            if (e.ClickCount > 1)
            {
                Infrastructure.Commands.ActivateCommand.Execute(ent, sender as IInputElement);
            }
            else
            {
                ent.IsSelected = !ent.IsSelected;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Set by Unity property injection and stored as DataContext, which the record templates
        /// and bindings read.
        /// </summary>
        [Dependency]
        public UtilisationTimedStatusHistoryTimelineViewModel Model
        {
            get { return DataContext as UtilisationTimedStatusHistoryTimelineViewModel; }
            set { DataContext = value; }
        }
    }
}
