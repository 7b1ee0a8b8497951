using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Practices.Unity;
using Xceed.Wpf.DataGrid;
using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;
using valtaZo.Sylar.Modules.PAMS.Server.ViewModels;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views.Navigators.EventNavigator
{
    public partial class EventNavigatorView : IProvideHeader
    {
        public readonly EventNavigatorHeader _header;

        public EventNavigatorView(EventNavigatorHeader header)
        {
            _header = header;

            InitializeComponent();

            Loaded += EventNavigatorView_Loaded;
            Unloaded += EventNavigatorView_Unloaded;

        }

        public object HeaderInfo => _header;

        #region Event Handlers
        private void EventNavigatorView_Loaded(object sender, RoutedEventArgs e)
        {
            _dataGrid.SelectionChanged += dataGrid_selectionChanged;
            _dataGrid.GroupExpanding += _dataGrid_GroupExpanding;
            _dataGrid.GroupCollapsing += _dataGrid_GroupCollapsing;

            Model.ViewLoaded();
            Model.EntityPropertyChanged += Model_EventPropertyChanged;
            Model.PropertyChanged += Model_PropertyChanged;

            Model.EntitiesUpdated += Model_EntitiesUpdated;

            CollapseOrExpandAll(null, true);

            _header.Model.EventsCount = ((CollectionView)Model.Entities).Count;
            _header.Model.IsBoundToDataCollection = true;
        }

        private void Model_EntitiesUpdated(object sender, EntitiesChangedEventArgs<Event> e)
        {
            if (e.Action == EntitiesChangedAction.Clear)
            {
                _expandedGroups.Clear();
            }

            if (!areGroupsCollapsed)
            {
                CollapseOrExpandAll(null, false);
                return;
            }

            CollapseGrouping(_dataGrid.Items.Groups);
        }

        bool areGroupsCollapsed = true;
        List<CollectionViewGroup> _expandedGroups = new List<CollectionViewGroup>();

        private void _dataGrid_GroupCollapsing(object sender, GroupExpansionChangingEventArgs e)
        {
            if (_expandedGroups.Contains(e.CollectionViewGroup))
            {
                _expandedGroups.Remove(e.CollectionViewGroup);
            }

            if(_expandedGroups.Count == 0)
            {
                areGroupsCollapsed = true;
            }
        }

        private void _dataGrid_GroupExpanding(object sender, GroupExpansionChangingEventArgs e)
        {
            if (!_expandedGroups.Contains(e.CollectionViewGroup))
            {
                _expandedGroups.Add(e.CollectionViewGroup);
            }
        }

        private void EventNavigatorView_Unloaded(object sender, RoutedEventArgs e)
        {
            _dataGrid.SelectionChanged -= dataGrid_selectionChanged;
            _dataGrid.GroupExpanding -= _dataGrid_GroupExpanding;
            _dataGrid.GroupCollapsing -= _dataGrid_GroupCollapsing;

            Model.ViewUnloaded();
            Model.EntityPropertyChanged -= Model_EventPropertyChanged;
            Model.PropertyChanged -= Model_PropertyChanged;
            Model.EntitiesUpdated -= Model_EntitiesUpdated;
            _header.Model.IsBoundToDataCollection = false;
        }

        private void EventNav_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e.Handled) return;

            e.Handled = true;
        }

        private void EventNav_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            var grdRow = sender as DataRow;
            if (grdRow == null) return;

            var context = DataGridControl.GetDataGridContext(grdRow);
            if (context == null) return;

            var item = context.GetItemFromContainer(grdRow);

            int indexOf = ((CollectionView)_dataGrid.ItemsSource).IndexOf(item);

            if (!_dataGrid.SelectedItems.Contains(item))
            {
                _dataGrid.SelectedIndex = indexOf;
            }
        }

        private void CollapseMenuItem_Click(object sender, RoutedEventArgs e) => CollapseOrExpandAll(null, true);

        private void ExpandMenuItem_Click(object sender, RoutedEventArgs e) => CollapseOrExpandAll(null, false);

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Groupings")
            {
                CollapseOrExpandBottomLevel(null, true);
            }

            if (e.PropertyName == nameof(Model.Entities))
            {
                _header.Model.EventsCount = ((CollectionView)Model.Entities).Count;
            }
        }

        private void CollapseGrouping(ReadOnlyObservableCollection<object> groups)
        {
            if (groups == null) return;

            foreach (var group in groups)
            {
                CollectionViewGroup collectionViewGroup = group as CollectionViewGroup;
                if (collectionViewGroup != null)
                {
                    if (!_expandedGroups.Contains(collectionViewGroup))
                    {
                        _dataGrid?.CollapseGroup(collectionViewGroup);
                    }
                    CollapseGrouping(collectionViewGroup.Items);
                }
            }
        }

        private void event_MouseEnter(object sender, MouseEventArgs e)
        {
            var ev = (sender as FrameworkElement).DataContext as Event;
            Model.SetHighlightedEvent(ev);
        }

        private void event_MouseLeave(object sender, MouseEventArgs e)
        {
            Model.SetHighlightedEvent(null);
        }

        private void event_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;

            var ev = (sender as FrameworkElement).DataContext as Event;
            Model.ActivateEvent(ev, sender as IInputElement);
        }

        private void groupHeader_selected(object sender, MouseEventArgs e)
        {
            var grdRow = sender as StackPanel;
            if (grdRow == null) return;

            var context = DataGridControl.GetDataGridContext(grdRow);
            var groupHeader = (GroupHeaderFooterItem)context.GetItemFromContainer(grdRow);

            context.SelectedItems.Clear();

            if (!groupHeader.Equals(GroupHeaderFooterItem.Empty))
            {
                var group = context.GetParentGroupFromItem(groupHeader);
                if (group != null)
                {
                    foreach (var item in group.Items)
                    {
                        if (item is CollectionViewGroup)
                        {
                            SelectRecurse(context, (CollectionViewGroup)item);
                        }
                        else
                        {
                            context.SelectedItems.Add(item);
                        }
                    }
                }
            }
        }

        private void Model_EventPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Event.IsSelected))
            {
                var ev = sender as Event;
                var context = DataGridControl.GetDataGridContext(_dataGrid);
                if (ev.IsSelected)
                {
                    if (!context.SelectedItems.Contains(ev))
                    {
                        context.SelectedItems.Add(ev);
                    }
                }
                else
                {
                    context.SelectedItems.Remove(ev);
                }
            }
        }

        private void dataGrid_selectionChanged(object sender, DataGridSelectionChangedEventArgs e)
        {
            var selectedItems = DataGridControl.GetDataGridContext(_dataGrid).SelectedItems;
            Model.SetSelectedEntities(selectedItems);
        }

        #endregion

        #region Grouping

        private void CollapseOrExpandBottomLevel(CollectionViewGroup inputGroup, bool bCollapseGroup)
        {
            // Check to see which level this is, If it is THE bottom level, get the array of objects and collapse them.  Otherwise, do this for all groups within the array

            IList<object> groupToSearch = null;

            // Check to see if the input is NULL, then this is the first index you find here...Return the immediate group index (for the top level)

            if (inputGroup == null)
            {
                // We need the immediate grouping

                if (_dataGrid.Items.Groups != null)
                {
                    groupToSearch = _dataGrid.Items.Groups;

                }  // End if...We got the group
            }  // End if...This is the top level
            else
            {
                // This is a focused group...Return all subgroups for it

                groupToSearch = inputGroup.GetItems();

            }  // End else...This is a focused group

            // We need to check each group in the order they are.  If the grouping sign is showing, that is a bottom level group and we can collapse the items

            if (groupToSearch != null)
            {
                foreach (CollectionViewGroup collectionGroup in groupToSearch)
                {
                    // If this is the bottom level, collapse or expand everything...Otherwise, recurse back

                    if (collectionGroup.IsBottomLevel)
                    {
                        // If we are at the bottom level, collapse the group

                        if (bCollapseGroup)
                        {
                            _dataGrid.CollapseGroup(collectionGroup);
                        }
                        else
                        {
                            _dataGrid.ExpandGroup(collectionGroup);
                        }
                    } // End if...We are at the bottom level
                    else
                    {
                        // This isn't the bottom level, keep recursing

                        CollapseOrExpandBottomLevel(collectionGroup, bCollapseGroup);
                    } // End else...We are NOT at the bottom level
                } // End foreach...Work through all items at this level
            }
        }

        private void CollapseOrExpandAll(CollectionViewGroup inputGroup, bool bCollapseGroup)
        {
            // Performance: This method walks through the whole grouping collapsing and expanding each grouping.
            IList<object> groupToSearch = null;
            areGroupsCollapsed = bCollapseGroup;

            // Check to see if the input is NULL, then this is the first index you find here...Return the immediate group index (for the top level)
            if (inputGroup == null)
            {
                // We need the immediate grouping

                if (_dataGrid.Items.Groups != null)
                {
                    groupToSearch = _dataGrid.Items.Groups;

                }  // End if...We got the group
            }  // End if...This is the top level
            else
            {
                // This is a focused group...Return all subgroups for it

                groupToSearch = inputGroup.GetItems();

            }  // End else...This is a focused group

            // We need to check each group in the order they are.  If the grouping sign is showing, that is a bottom level group and we can collapse the items
            if (groupToSearch != null)
            {
                foreach (CollectionViewGroup collectionGroup in groupToSearch)
                {
                    if (bCollapseGroup)
                    {
                        _dataGrid.CollapseGroup(collectionGroup);
                    }
                    else
                    {
                        _dataGrid.ExpandGroup(collectionGroup);
                    }

                    if (!collectionGroup.IsBottomLevel)
                    {
                        CollapseOrExpandAll(collectionGroup, bCollapseGroup);
                    }
                }
            }
        }

        private void SelectRecurse(DataGridContext context, CollectionViewGroup group)
        {
            foreach (var item in group.Items)
            {
                if (item is CollectionViewGroup)
                {
                    SelectRecurse(context, (CollectionViewGroup)item);
                }
                else
                {
                    context.SelectedItems.Add(item);
                }
            }
        }
        #endregion

        #region Properties
        [Dependency]
        public EventNavigatorViewModel Model { get => DataContext as EventNavigatorViewModel; set => DataContext = value; }
        #endregion
        #region MenuItem SortFuctions
        private void SortGroupAscending_Click(object sender, RoutedEventArgs e)
        {
            Model.GroupingViewModel.SetGroupCountSorting(true, ListSortDirection.Ascending);
            MenuItem sortGroup = sender as MenuItem;
            DeselectOtherMenuItemsOfSortMenu(sortGroup);
        }
        private void SortGroupDescending_Click(object sender, RoutedEventArgs e)
        {
            Model.GroupingViewModel.SetGroupCountSorting(true, ListSortDirection.Descending);
            MenuItem sortGroup = sender as MenuItem;
            DeselectOtherMenuItemsOfSortMenu(sortGroup);
        }
        private void SortGroupOff_Click(object sender, RoutedEventArgs e)
        {
            Model.GroupingViewModel.SetGroupCountSorting(false, ListSortDirection.Ascending);
            MenuItem sortGroup = sender as MenuItem;
            DeselectOtherMenuItemsOfSortMenu(sortGroup);
        }
        private void DeselectOtherMenuItemsOfSortMenu(MenuItem sender)
        {
            foreach (var item in _countSortMenuItem.Items)
            {
                MenuItem menuItem = _countSortMenuItem.ItemContainerGenerator.ContainerFromItem(item) as MenuItem;
                if (sender != menuItem)
                {
                    menuItem.IsChecked = false;
                }
            }
        }
        #endregion
    }
}
