/*
 * Builds the grouping choices for a DataGridCollectionView. Every GroupByProperty shares the
 * view's own GroupDescriptions collection, so toggling one adds or removes its description there
 * and the grid regroups, while the clearing choice empties it. SetGroupCountSorting installs a
 * GroupCountComparer on each description so groups can be ordered by item count, then removes and
 * re-adds the active descriptions so the view regroups with the new comparer, adding an ascending
 * sort for each grouped property that has none.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using valtaZo.Sylar.Modules.PAMS.Server.ViewModels;
using valtaZo.Sylar.Modules.PAMS.Server.Views.Dashboards;
using Microsoft.Practices.Prism.ViewModel;
using System.Collections;
using System.Windows.Data;
using Xceed.Wpf.DataGrid;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views.Grouping
{
    /// <summary>
    /// This was "borrowed" from the The Extended WPF Toolkit (http://wpftoolkit.codeplex.com/) demo code.  
    /// It allows the DataGrid to be grouped by the theValue property.
    /// This class provides a view model for the features available with a DataGridCollectionView.
    /// </summary>
    public class GroupingViewModel : NotificationObject
    {
        private DataGridCollectionView _dataGridCollectionView;
        private ObservableCollection<System.ComponentModel.GroupDescription> _contextGroupDescriptions;

        /// <summary>
        /// The collection of properties to be groubed by.
        /// </summary>
        ObservableCollection<GroupByProperty> _groupings = new ObservableCollection<GroupByProperty>();

        /// <summary>
        /// This is an event that notifies the containing view that a GroupByProperty has been changed
        /// </summary>
        public event PropertyChangedEventHandler GroupByPropertyChanged;

        public GroupingViewModel(DataGridCollectionView dataGridCollectionView)
        {
            _dataGridCollectionView = dataGridCollectionView;
            // The view's collection is held by reference, so changes made through the choices act
            // on the grid directly.
            _contextGroupDescriptions = dataGridCollectionView.GroupDescriptions;
        }

        /// <summary>
        /// Only choices made here are subscribed, so their toggles reach GroupByPropertyChanged and
        /// refresh HasGroups.
        /// </summary>
        public void SetGroupDescription(GroupDescription gd, string displayName)
        {
            GroupByProperty groupByProperty = new GroupByProperty(_contextGroupDescriptions, gd, displayName);
            groupByProperty.PropertyChanged += groupByProperty_PropertyChanged;

            _groupings.Add(groupByProperty);
        }

        /// <summary>
        /// The clearing choice is not subscribed, so using it raises neither GroupByPropertyChanged
        /// nor a HasGroups change from this class.
        /// </summary>
        public void SetClearingGroup()
        {
            GroupByProperty groupByProperty = new GroupByProperty(_contextGroupDescriptions, null, "(None)");
            _groupings.Add(groupByProperty);
        }


        /// <summary>
        /// Raise the GroupByPropertyChanged event
        /// </summary>
        private void groupByProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (GroupByPropertyChanged != null)
            {
                GroupByPropertyChanged(sender, e);
            }

            // Any toggle can change how many descriptions are active, so HasGroups is re-announced
            // each time.
            RaisePropertyChanged("HasGroups");
        }

        /// <summary>
        /// The flag p is passed to every comparer as its sort-by-count switch; the clearing choice
        /// has no description and is skipped.
        /// </summary>
        public void SetGroupCountSorting(bool p, ListSortDirection direction)
        {
            foreach (var groupByProperty in Groupings)
            {
                if (groupByProperty.GroupDescription != null)
                {
                    groupByProperty.GroupDescription.SortComparer = new GroupCountComparer(_dataGridCollectionView, p, direction);
                }
            }

            // Taking a list before clearing keeps the descriptions to re-add, and the clear and
            // re-add make the view regroup with the new comparers.
            List<GroupDescription> list = _contextGroupDescriptions.ToList();
            _contextGroupDescriptions.Clear();
            foreach (DataGridGroupDescription d in list)
            {
                if (!_dataGridCollectionView.SortDescriptions.Any(sd => sd.PropertyName == d.PropertyName))
                {
                    _dataGridCollectionView.SortDescriptions.Add(new SortDescription(d.PropertyName, ListSortDirection.Ascending));
                }
                _contextGroupDescriptions.Add(d);
            }
        }

        /// <summary>
        /// A collection of groupings that will be exposed to the view
        /// </summary>
        public ObservableCollection<GroupByProperty> Groupings
        {
            get
            {
                return _groupings;
            }
        }

        /// <summary>
        /// This property is true if the grid has any grouping set 
        /// </summary>
        public bool HasGroups
        {
            get
            {
                return _contextGroupDescriptions.Count > 0;
            }
        }

        /// <summary>
        /// Adds the missing ascending sorts for the active groupings without changing comparers or
        /// regrouping.
        /// </summary>
        internal void ResetGroupSorting()
        {
            foreach (DataGridGroupDescription gd in _contextGroupDescriptions.ToList())
            {
                if (!_dataGridCollectionView.SortDescriptions.Any(sd => sd.PropertyName == gd.PropertyName))
                {
                    _dataGridCollectionView.SortDescriptions.Add(new SortDescription(gd.PropertyName, ListSortDirection.Ascending));
                }
            }
        }
    }

    /// <summary>
    /// Orders group values; when sorting by count, each value is matched to a top-level group and
    /// the groups are ordered by total item count, and otherwise, or on a tie or a failed match,
    /// the values' own ordering is used.
    /// </summary>
    public class GroupCountComparer : IComparer
    {
        private DataGridCollectionView _dataGrid;
        bool _sortByCount;
        ListSortDirection _direction;

        public GroupCountComparer(DataGridCollectionView dataGrid, bool sortByCount, ListSortDirection direction)
        {
            _dataGrid = dataGrid;
            _sortByCount = sortByCount;
            _direction = direction;
        }
        public int Compare(object x, object y)
        {
            if (_sortByCount)
            {
                var groupList = _dataGrid.Groups;
                CollectionViewGroup groupX = FindGroup(x, groupList);
                CollectionViewGroup groupY = FindGroup(y, groupList);

                // The sign starts from the requested direction: 1 for ascending and -1 for
                // descending.
                int val = _direction == ListSortDirection.Ascending ? 1 : -1;

                if (groupX != null && groupY != null)
                {
                    var mainSort = _dataGrid.SortDescriptions.FirstOrDefault();
                    var groupDesc = _dataGrid.GroupDescriptions.FirstOrDefault();

                    // When the first sort targets the first grouped property, the sign becomes 1
                    // when its direction matches the requested one and -1 otherwise. With no sort
                    // descriptions the default has no property name, so the sign is kept.
                    if (groupDesc != null && mainSort.PropertyName == (groupDesc as DataGridGroupDescription).PropertyName)
                    {
                        val = mainSort.Direction == _direction ? 1 : -1;
                    }

                    int itemCountX = GetGroupItemCount(groupX);
                    int itemCountY = GetGroupItemCount(groupY);

                    if (itemCountX > itemCountY)
                    {
                        return val;
                    }
                    if (itemCountX < itemCountY)
                    {
                        return -1 * val;
                    }
                }
            }

            // The fallback uses x's own comparison, otherwise the negated comparison from y, and
            // treats the pair as equal when neither is comparable.
            IComparable xx = x as IComparable;
            if (xx != null)
            {
                return xx.CompareTo(y);
            }
            IComparable yy = y as IComparable;
            if (yy != null)
            {
                return -yy.CompareTo(x);
            }

            return 0;
        }

        /// <summary>
        /// Nested groups are summed down to their items: a group holding subgroups of 2 and 3 items
        /// counts 5, not 2. Only the first child is checked to decide whether the children are
        /// subgroups.
        /// </summary>
        private int GetGroupItemCount(CollectionViewGroup groupX)
        {
            if (groupX.ItemCount > 0 && groupX.Items.First() is CollectionViewGroup)
            {
                return groupX.Items.Sum(i => GetGroupItemCount((CollectionViewGroup)i));
            }
            return groupX.ItemCount;
        }

        /// <summary>
        /// Only top-level groups are searched, matched by Name.Equals, so a value that names a
        /// nested group gives null and the comparison falls back.
        /// </summary>
        private CollectionViewGroup FindGroup(object x, ReadOnlyObservableCollection<object> groupList)
        {
            for (int i = 0; i < groupList.Count; i++)
            {
                CollectionViewGroup group = (CollectionViewGroup)groupList[i];
                if (group.Name.Equals(x))
                {
                    return group;
                }
            }
            return null;
        }
    }
}
