/*
 * Code-behind for the event-code navigator. It shows a fixed header text, forwards Loaded and
 * Unloaded to the injected view model, and publishes the EventCodeInfo of the hovered row as the
 * shared highlighted object. Row and group-header handlers mark mouse-up handled, so the bubbling
 * list-level handler clears the selection only for clicks on empty space.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views.Navigators.EventFilter
{
    [ViewSortHint("43")]
    public partial class EventFilterNavigatorView : UserControl, IProvideHeader
    {
        public EventFilterNavigatorView()
        {
            InitializeComponent();

            Loaded += EventFilterNavigatorView_Loaded;
            Unloaded += EventFilterNavigatorView_Unloaded;
        }

        [Dependency]
        public EventFilterNavigatorViewModel Model
        {
            get { return DataContext as EventFilterNavigatorViewModel; }
            set { DataContext = value; }
        }

        public object HeaderInfo
        {
            get { return "Event codes"; }
        }

        private void EventFilterNavigatorView_Loaded(object sender, RoutedEventArgs e)
        {
            Model.ViewLoaded();
        }

        private void EventFilterNavigatorView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        private void EventCode_MouseEnter(object sender, MouseEventArgs e)
        {
            var eventCodeModel = (sender as FrameworkElement).DataContext as EventCodeViewModel;
            // The row's DataContext is an EventCodeViewModel, but the highlight is its
            // EventCodeInfo rather than the wrapper; a row without such a context sets null.
            Root.Instance.HighlightedObject = eventCodeModel?.EventCodeInfo;
        }

        private void EventCode_MouseLeave(object sender, MouseEventArgs e)
        {
            Root.Instance.HighlightedObject = null;
        }

        private void ListView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                _dataGrid.UnselectAll();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Handled here so the list-level handler does not undo the row selection.
        /// </summary>
        private void EventCode_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Clicking a group header replaces the selection with every event code in that group; for
        /// example, a group of three codes leaves exactly those three selected.
        /// </summary>
        private void GroupHeader_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                var groupItem = (sender as FrameworkElement).DataContext as CollectionViewGroup;
                if (groupItem != null)
                {
                    _dataGrid.UnselectAll();
                    foreach (var eventCodeModel in groupItem.Items)
                    {
                        _dataGrid.SelectedItems.Add(eventCodeModel);
                    }
                }
                e.Handled = true;
            }
        }
    }
}
