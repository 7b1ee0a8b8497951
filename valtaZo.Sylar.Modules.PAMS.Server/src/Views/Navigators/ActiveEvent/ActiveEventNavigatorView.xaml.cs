/*
 * Code-behind for a navigator list of events. It hands out the injected header view as its header
 * and forwards Loaded and Unloaded to the view model held in DataContext. It publishes the hovered
 * event as the shared highlighted object and manages the grid selection on clicks. Row and
 * group-header handlers mark mouse-up handled, so the list-level handler, which runs later as the
 * event bubbles, does not clear their selection.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views.Navigators.ActiveEvent
{
    [ViewSortHint("42")]
    public partial class ActiveEventNavigatorView : UserControl, IProvideHeader
    {
        public readonly ActiveEventNavigatorHeaderView _header;

        public ActiveEventNavigatorView(ActiveEventNavigatorHeaderView header)
        {
            _header = header;
            InitializeComponent();

            Loaded += ActiveEventNavigatorView_Loaded;
            Unloaded += ActiveEventNavigatorView_Unloaded;
        }

        /// <summary>
        /// Unity fills this by property injection. The view keeps no separate field: the model is
        /// whatever DataContext holds, and the getter yields null if DataContext is something else.
        /// </summary>
        [Dependency]
        public ActiveEventNavigatorViewModel Model
        {
            get { return DataContext as ActiveEventNavigatorViewModel; }
            set { DataContext = value; }
        }

        public object HeaderInfo
        {
            get { return _header; }
        }

        private void ActiveEventNavigatorView_Loaded(object sender, RoutedEventArgs e)
        {
            Model.ViewLoaded();
        }

        private void ActiveEventNavigatorView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        private void Event_MouseEnter(object sender, MouseEventArgs e)
        {
            // The hovered element's DataContext is the bound Event; a context of another type
            // makes the highlight null.
            var eventModel = (sender as FrameworkElement).DataContext as Event;
            Root.Instance.HighlightedObject = eventModel;
        }

        private void Event_MouseLeave(object sender, MouseEventArgs e)
        {
            Root.Instance.HighlightedObject = null;
        }

        /// <summary>
        /// Reached only when no row or group header handled the click, so a click on empty list
        /// space clears the selection.
        /// </summary>
        private void ListView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                _dataGrid.UnselectAll();
                e.Handled = true;
            }
        }

        private void Event_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                // Marking the click handled stops the list-level handler from undoing the
                // selection the grid just made for this row.
                e.Handled = true;
            }
        }

        private void GroupHeader_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                var groupItem = (sender as FrameworkElement).DataContext as CollectionViewGroup;
                if (groupItem != null)
                {
                    _dataGrid.UnselectAll();
                    foreach (var eventModel in groupItem.Items)
                    {
                        _dataGrid.SelectedItems.Add(eventModel);
                    }
                }
                e.Handled = true;
            }
        }
    }
}
