// Stand-in for Xceed's DataGridControl: an ItemsControl of DataRow containers with the selection,
// group expansion and context members the program calls. It draws no column headers or cells of its own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/datagrid", "Xceed.Wpf.DataGrid")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/datagrid", "Xceed.Wpf.DataGrid.Views")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/datagrid", "Xceed.Wpf.DataGrid.ValidationRules")]

namespace Xceed.Wpf.DataGrid
{
    public class DataGridControl : ItemsControl
    {
        public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register(
            nameof(SelectionMode), typeof(SelectionMode), typeof(DataGridControl), new PropertyMetadata(SelectionMode.Single));

        public static readonly DependencyProperty DefaultGroupConfigurationProperty = DependencyProperty.Register(
            nameof(DefaultGroupConfiguration), typeof(GroupConfiguration), typeof(DataGridControl));

        private readonly ObservableCollection<object> _selectedItems = new ObservableCollection<object>();
        private readonly HashSet<CollectionViewGroup> _collapsedGroups = new HashSet<CollectionViewGroup>();

        public DataGridControl()
        {
            CurrentContext = new DataGridContext(this);
            // Every change to the selection list raises the event, so setting SelectedItem to a
            // new item raises it twice (on the clear, then on the add). Its arguments are also
            // empty. Xceed instead raises it once per selection update, with SelectionInfos.
            _selectedItems.CollectionChanged += (s, e) => SelectionChanged?.Invoke(this, new DataGridSelectionChangedEventArgs());
        }

        public event EventHandler<DataGridSelectionChangedEventArgs> SelectionChanged;
        public event EventHandler<GroupExpansionChangingEventArgs> GroupExpanding;
        public event EventHandler<GroupExpansionChangingEventArgs> GroupCollapsing;
        public event EventHandler<GroupExpansionChangedEventArgs> GroupExpanded;
        public event EventHandler<GroupExpansionChangedEventArgs> GroupCollapsed;
        /// <summary>
        /// This stub never raises SortDirectionChanging, unlike Xceed, which raises it before a
        /// column's sort direction changes.
        /// </summary>
        public event EventHandler<ColumnSortDirectionChangingEventArgs> SortDirectionChanging;

        public SelectionMode SelectionMode
        {
            get { return (SelectionMode)GetValue(SelectionModeProperty); }
            set { SetValue(SelectionModeProperty, value); }
        }

        public GroupConfiguration DefaultGroupConfiguration
        {
            get { return (GroupConfiguration)GetValue(DefaultGroupConfigurationProperty); }
            set { SetValue(DefaultGroupConfigurationProperty, value); }
        }

        public ObservableCollection<ColumnBase> Columns { get; } = new ObservableCollection<ColumnBase>();

        public DataGridContext CurrentContext { get; }

        public IList SelectedItems => _selectedItems;

        public object SelectedItem
        {
            get { return _selectedItems.Count > 0 ? _selectedItems[0] : null; }
            set
            {
                _selectedItems.Clear();
                if (value != null) _selectedItems.Add(value);
            }
        }

        public int SelectedIndex
        {
            get { return SelectedItem == null ? -1 : Items.IndexOf(SelectedItem); }
            set { SelectedItem = value >= 0 && value < Items.Count ? Items[value] : null; }
        }

        public static DataGridContext GetDataGridContext(DependencyObject obj) => Tree.Find<DataGridControl>(obj)?.CurrentContext;

        public object GetItemFromContainer(DependencyObject container)
        {
            var row = Tree.Find<Row>(container);
            if (row != null)
            {
                object item = ItemContainerGenerator.ItemFromContainer(row);
                return item == DependencyProperty.UnsetValue ? null : item;
            }
            return (container as FrameworkElement)?.DataContext is CollectionViewGroup group ? new GroupHeaderFooterItem(group) : (object)null;
        }

        public void BringItemIntoView(object item) => (ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement)?.BringIntoView();

        public bool IsGroupExpanded(CollectionViewGroup group) => group != null && !_collapsedGroups.Contains(group);

        public bool ExpandGroup(CollectionViewGroup group) => ChangeExpansion(group, true);

        public bool CollapseGroup(CollectionViewGroup group) => ChangeExpansion(group, false);

        private bool ChangeExpansion(CollectionViewGroup group, bool expand)
        {
            if (group == null || IsGroupExpanded(group) == expand) return false;
            (expand ? GroupExpanding : GroupCollapsing)?.Invoke(this, new GroupExpansionChangingEventArgs(group));
            // Collapsing here only records the group, and its rows stay shown, unlike Xceed, where
            // a collapsed group hides its items.
            if (expand) _collapsedGroups.Remove(group);
            else _collapsedGroups.Add(group);
            (expand ? GroupExpanded : GroupCollapsed)?.Invoke(this, new GroupExpansionChangedEventArgs());
            return true;
        }

        protected override DependencyObject GetContainerForItemOverride() => new DataRow();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is Row;
    }

    public class DataGridContext
    {
        private readonly DataGridControl _dataGrid;

        internal DataGridContext(DataGridControl dataGrid)
        {
            _dataGrid = dataGrid;
        }

        public IList<object> SelectedItems => (IList<object>)_dataGrid.SelectedItems;

        public CollectionView Items => _dataGrid.Items;

        public object GetItemFromContainer(DependencyObject container) => _dataGrid.GetItemFromContainer(container);

        public bool ExpandGroup(CollectionViewGroup group) => _dataGrid.ExpandGroup(group);

        public CollectionViewGroup GetParentGroupFromItem(object item) =>
            item is GroupHeaderFooterItem header ? header.Group : FindParentGroup(_dataGrid.Items.Groups, item);

        private static CollectionViewGroup FindParentGroup(IEnumerable<object> groups, object item)
        {
            foreach (var group in groups?.OfType<CollectionViewGroup>() ?? Enumerable.Empty<CollectionViewGroup>())
            {
                var parent = group.Items.Contains(item) ? group : FindParentGroup(group.Items, item);
                if (parent != null) return parent;
            }
            return null;
        }
    }

    // Walks up the visual tree (the logical tree where there is no visual parent).
    internal static class Tree
    {
        internal static T Find<T>(DependencyObject d) where T : class
        {
            while (d != null && !(d is T))
                d = (d is Visual ? VisualTreeHelper.GetParent(d) : null) ?? LogicalTreeHelper.GetParent(d);
            return d as T;
        }
    }

    public class DataGridSelectionChangedEventArgs : EventArgs
    {
    }

    public class GroupExpansionChangingEventArgs : EventArgs
    {
        public GroupExpansionChangingEventArgs(CollectionViewGroup collectionViewGroup)
        {
            CollectionViewGroup = collectionViewGroup;
        }

        public CollectionViewGroup CollectionViewGroup { get; }
    }

    public class GroupExpansionChangedEventArgs : EventArgs
    {
    }

    public class ColumnSortDirectionChangingEventArgs : EventArgs
    {
    }
}
