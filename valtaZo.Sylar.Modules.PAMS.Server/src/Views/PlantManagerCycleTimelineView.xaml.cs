/*
 * Code-behind for a timeline of plant manager cycles. On load it hands the model the Device from
 * the parent element's data context together with the region context, and on unload it tells the
 * model the view is gone. The timeline panel's begin and end dates are bound to the model's
 * timeline state. Mouse handlers drive the shared highlight, selection toggling and activation on
 * double-click.
 */
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal partial class PlantManagerCycleTimelineView : UserControl
    {
        public PlantManagerCycleTimelineView()
        {
            InitializeComponent();

            Loaded += EventsTimelineView_Loaded;
            Unloaded += EventsTimelineView_Unloaded;
        }

        private void EventsTimelineView_Loaded(object sender, RoutedEventArgs e)
        {
            // The device comes from the visual parent's DataContext; if that context is not a
            // Device, the model receives null.
            var device = ((VisualParent as FrameworkElement).DataContext as Device);
            var observableRegionContext = RegionContext.GetObservableContext(this);

            Model.ViewLoaded(device, observableRegionContext);
        }

        private void EventsTimelineView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        private void TimelinePanel_Loaded(object sender, RoutedEventArgs e)
        {
            var timelinePanel = sender as Xceed.Wpf.Toolkit.TimelinePanel;

            (sender as Xceed.Wpf.Toolkit.TimelinePanel).SetBinding(Xceed.Wpf.Toolkit.TimelinePanel.BeginDateProperty, new Binding()
            {
                Source = Model,
                Path = new System.Windows.PropertyPath("TimelineState.UtcStartTime"),
            });

            timelinePanel.SetBinding(Xceed.Wpf.Toolkit.TimelinePanel.EndDateProperty, new System.Windows.Data.Binding()
            {
                Source = Model,
                Path = new System.Windows.PropertyPath("TimelineState.UtcEndTime"),
            });
        }

        private void PlantManagerCycle_MouseEnter(object sender, MouseEventArgs e)
        {
            Root.Instance.HighlightedObject = (sender as FrameworkElement).DataContext as PlantManagerCycle;
        }

        private void PlantManagerCycle_MouseLeave(object sender, MouseEventArgs e)
        {
            Root.Instance.HighlightedObject = null;
        }

        /// <summary>
        /// A double-click runs ActivateCommand on the cycle and a single click toggles its
        /// selection; the event is always marked handled so that elements further up do not react
        /// to the same click.
        /// </summary>
        private void PlantManagerCycle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var version = (sender as FrameworkElement).DataContext as PlantManagerCycle;
            if (version != null)
            {
                if (e.ClickCount > 1)
                {
                    ActivateCommand.Execute(version, sender as IInputElement);
                }
                else
                {
                    version.IsSelected = !version.IsSelected;
                }
            }

            e.Handled = true;
        }

        #region Properties
        /// <summary>
        /// Unity fills this property, and setting it replaces the view's DataContext, so the model
        /// and DataContext are always the same object.
        /// </summary>
        [Dependency]
        public PlantManagerCycleTimelineViewModel Model
        {
            get { return DataContext as PlantManagerCycleTimelineViewModel; }
            set { DataContext = value; }
        }
        #endregion
    }
}
