/*
 * Code-behind for a timeline row that draws a device's GPS positions by fix type. Unity injects
 * the view model through Model, which becomes the DataContext. On Loaded the view hands the
 * parent's Device and the region's timeline context to the model, and on Unloaded it releases the
 * model. Mouse handlers on each position path highlight, select or activate that position through
 * the shared Root.
 */
using System.Windows;
using System.Windows.Input;
using static valtaZo.Sylar.Infrastructure.Commands;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;
using System.Windows.Data;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    [ViewSortHint("50")]
    public partial class PositionFixTypeTimelineView : UserControl
    {
        #region Private Members

        Root _root;

        #endregion

        #region Construction

        public PositionFixTypeTimelineView(Root root)
        {
            _root = root;

            InitializeComponent();

            Loaded += PositionFixTypeTimelineView_Loaded;
            Unloaded += PositionFixTypeTimelineView_Unloaded;
        }

        #endregion

        #region Private Members

        private void PositionFixTypeTimelineView_Loaded(object sender, RoutedEventArgs e)
        {
            // The device is taken from the visual parent's DataContext, because this control's own
            // DataContext holds the view model.
            var device = ((VisualParent as FrameworkElement).DataContext as Device);
            var timelineContext = RegionContext.GetObservableContext(this);
            Model.ViewLoaded(device, timelineContext);
        }

        private void PositionFixTypeTimelineView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        /// <summary>
        /// update the timeline that the timeline's start/end-dates are filled in, that we can use these properties.
        /// </summary>        
        private void TimelinePanel_Loaded(object sender, RoutedEventArgs e)
        {
            // Binding the panel's begin and end dates to the model's timeline state keeps them in
            // step when the visible window moves.
            var timeline = sender as TimelinePanel;
            (sender as TimelinePanel).SetBinding(TimelinePanel.BeginDateProperty, new Binding()
            {
                Source = Model,
                Path = new PropertyPath("TimelineState.UtcStartTime")
            });
            timeline.SetBinding(TimelinePanel.EndDateProperty, new Binding()
            {
                Source = Model,
                Path = new PropertyPath("TimelineState.UtcEndTime")
            });
        }

        private void Path_MouseEnter(object sender, MouseEventArgs e)
        {
            // If the sender's DataContext is not a GpsPosition, the highlight is set to null.
            _root.HighlightedObject = (sender as FrameworkElement).DataContext as GpsPosition;
        }

        private void Path_MouseLeave(object sender, MouseEventArgs e)
        {
            _root.HighlightedObject = null;
        }

        private void Path_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if ((sender as FrameworkElement).DataContext is GpsPosition position)
            {
                // A double click runs the shared activate command with the position, and a single
                // click makes it the selection among the model's positions. Marking the event
                // handled stops it from reaching parent elements.
                if (e.ClickCount > 1)
                {
                    ActivateCommand.Execute(position, sender as IInputElement);
                }
                else
                {
                    Common.SelectionHelper.Select(position, Model.Positions);
                }
                e.Handled = true;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Unity sets this after construction; storing it as the DataContext makes it the binding
        /// source for the XAML.
        /// </summary>
        [Dependency]
        public PositionFixTypeTimelineViewModel Model
        {
            get => DataContext as PositionFixTypeTimelineViewModel;
            set => DataContext = value;
        }

        #endregion                
    }
}
