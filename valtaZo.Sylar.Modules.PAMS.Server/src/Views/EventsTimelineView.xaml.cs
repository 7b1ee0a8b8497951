/*
 * Draws one device's events on a timeline. On load it takes the Device from its visual parent's
 * DataContext and the region's observable context, and passes both to the injected
 * EventsTimelineViewModel, which fills Model.Events. On unload it lets the model release what it
 * registered. Each timeline panel's date range is bound to the model's TimelineState. Mouse
 * handlers on event shapes write the hovered event into the shared Root, select an event on a
 * single click and run ActivateCommand on a double click.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Common;
using Xceed.Wpf.Toolkit;
using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Interaction logic for EventsTimelineView.xaml
    /// </summary>
    public partial class EventsTimelineView : UserControl
    {
        private readonly Root _root;

        public EventsTimelineView(Root root)
        {
            _root = root;
            InitializeComponent();
            Loaded += EventsTimelineView_Loaded;
            Unloaded += EventsTimelineView_Unloaded;
        }

        private void EventsTimelineView_Loaded(object sender, RoutedEventArgs e)
        {
            var device = (VisualParent as FrameworkElement).DataContext as Device;
            var timelineStateRegionContext = RegionContext.GetObservableContext(this);

            Model.ViewLoaded(device, timelineStateRegionContext);
        }

        private void EventsTimelineView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        private void TimelinePanel_Loaded(object sender, RoutedEventArgs e)
        {
            // These bindings are made in code with the model as their explicit source instead of
            // the panel's inherited DataContext. The path runs through TimelineState, so the panel
            // tracks the model's current time window.
            TimelinePanel panel = sender as TimelinePanel;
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

        private void Path_MouseEnter(object sender, MouseEventArgs e)
        {
            _root.HighlightedObject = (sender as FrameworkElement).DataContext as Event;
        }

        private void Path_MouseLeave(object sender, MouseEventArgs e)
        {
            _root.HighlightedObject = null;
        }

        private void Path_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var ev = (sender as FrameworkElement).DataContext as Event;
            if (ev != null)
            {
                // A ClickCount above one is a double click, which activates the event; a single
                // click selects it among Model.Events.
                if (e.ClickCount > 1)
                    ActivateCommand.Execute(ev, sender as IInputElement);
                else
                    SelectionHelper.Select(ev, Model.Events);
                // The click is marked handled only when the sender's DataContext is an Event,
                // which stops it from bubbling further; clicks on other elements pass through.
                e.Handled = true;
            }
        }

        [Dependency]
        public EventsTimelineViewModel Model
        {
            get { return DataContext as EventsTimelineViewModel; }
            set { DataContext = value; }
        }
    }
}
