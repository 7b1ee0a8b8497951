/*
 * Code-behind for the event history tab. Unity injects the view model, which becomes the
 * DataContext, and a date-shift picker resolved from the container is hosted at construction. The
 * view forwards its load and unload to the model and re-queries the acknowledge and CSV export
 * commands whenever the grid selection changes. Mouse actions on rows clear the selection, set the
 * global highlight or activate the event.
 */
#region

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using Xceed.Wpf.DataGrid;

#endregion

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    [ViewSortHint( "90" )]
    internal partial class EventHistoryEditorView : IProvideHeader
    {
        #region Fields

        private readonly Lazy<Brush> _errorBackgroundBrush;

        #endregion

        #region Properties

        /// <summary>
        /// Unity sets this through property injection after construction, so every binding resolves
        /// against the model; the getter returns null whenever the DataContext is of another type.
        /// </summary>
        [Dependency]
        public EventHistoryEditorViewModel Model
        {
            get { return DataContext as EventHistoryEditorViewModel; }
            set { DataContext = value; }
        }

        public object HeaderInfo
        {
            get { return PamsServerConstants.EventsHistoryTabName; }
        }

        #endregion

        #region Constructor

        public EventHistoryEditorView( IUnityContainer container )
        {
            InitializeComponent();
            // Resolving through the container lets the picker's own dependencies be injected
            // before it is placed in the content host.
            var dateShiftPicker = container.Resolve<DateShiftPickerView>();
            _dateShiftPickerContentControl.Content = dateShiftPicker;

            Loaded += View_Loaded;
            Unloaded += View_Unloaded;

            // FindResource runs only when the brush is first read, not during construction; it
            // throws if the key is missing, and the cast gives null if the resource is not a
            // Brush.
            _errorBackgroundBrush = new Lazy<Brush>( () => FindResource( "errorBackgroundColor" ) as Brush );

            _eventsItemsControl.SelectionChanged += _eventsItemsControl_SelectionChanged;
        }

        #endregion

        #region Event Handler

        private void View_Loaded(
            object sender
            , RoutedEventArgs e
            )
        {
            // With no logical parent the load is ignored, so the model is told of a load only
            // while the view sits in the tree.
            if( Parent == null )
                return;

            Model.ViewLoaded( this.GetParentWindow() );

        }

        private void View_Unloaded(
            object sender
            , RoutedEventArgs e
            )
        {
            Model.ViewUnloaded();
        }

        private void _eventsItemsControl_MouseLeftButtonUp(
                    object sender
            , MouseButtonEventArgs e
            )
        {
            // A left-button release that reaches the grid itself clears all selected rows;
            // releases on an event are marked handled below, so they never bubble up to this
            // point.
            _eventsItemsControl.SelectedItems.Clear();
            e.Handled = true;
        }

        private void Event_MouseLeftButtonUp(
            object sender
            , MouseButtonEventArgs e
            )
        {
            // Marking the release handled stops it from reaching the grid's handler, which would
            // otherwise drop the selection just made.
            e.Handled = true;
        }

        private void _eventsItemsControl_SelectionChanged( object sender, DataGridSelectionChangedEventArgs e )
        {
            // Both commands depend on the current selection, so their CanExecute is re-evaluated
            // after every change.
            Model.AcknowledgeCommand.RaiseCanExecuteChanged();
            Model.ExportToCsvCommand.RaiseCanExecuteChanged();
        }

        private void ISelectable_MouseEnter(
            object sender,
            MouseEventArgs e
            )
        {
            // The hovered element's DataContext becomes the global highlight; a DataContext that
            // is not ISelectable sets the highlight to null.
            Root.Instance.HighlightedObject = ( sender as FrameworkElement ).DataContext as ISelectable;
        }

        private void ISelectable_MouseLeave(
            object sender,
            MouseEventArgs e
            )
        {
            // Leaving any element clears the highlight, even if another element has set it since.
            Root.Instance.HighlightedObject = null;
        }

        private void Event_MouseDoubleClick(
            object sender
            , MouseButtonEventArgs e
            )
        {
            // The row's Event, or null if its DataContext is not one, is passed as the parameter,
            // with the clicked element as command target.
            Sylar.Infrastructure.Commands.ActivateCommand.Execute( ( sender as FrameworkElement ).DataContext as Event, sender as IInputElement );
        }

        #endregion
    }
}
