// Stand-in for Xceed's DataGridCollectionView and its grouping types: a ListCollectionView, so sorting and
// grouping are WPF's own; item properties name a value path that group descriptions of that name read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Xceed.Wpf.DataGrid
{
    public class DataGridCollectionView : ListCollectionView
    {
        public DataGridCollectionView(IEnumerable collection) : this(collection, null)
        {
        }

        /// <summary>
        /// The itemType is ignored and ItemProperties starts empty in this stub, unlike Xceed's
        /// view, which by default creates an item property for each public property of the item
        /// type.
        /// </summary>
        public DataGridCollectionView(IEnumerable collection, Type itemType) : base(collection as IList ?? collection.Cast<object>().ToList())
        {
            // The base view has already grouped by then: regroup once the new descriptions can read the item properties.
            GroupDescriptions.CollectionChanged += (s, e) =>
            {
                var added = e.NewItems?.OfType<DataGridGroupDescription>().Where(d => d.View != this).ToList();
                if (added == null || added.Count == 0) return;
                added.ForEach(d => d.View = this);
                if (added.Any(d => ItemProperties.Any(p => p.Name == d.PropertyName && p.ValuePath != null))) RefreshOrDefer();
            };
        }

        public ObservableCollection<DataGridItemProperty> ItemProperties { get; } = new ObservableCollection<DataGridItemProperty>();

        // Public here, as callers subscribe to it on the view itself.
        public new event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add { ((INotifyCollectionChanged)this).CollectionChanged += value; }
            remove { ((INotifyCollectionChanged)this).CollectionChanged -= value; }
        }
    }

    public class DataGridItemProperty
    {
        public DataGridItemProperty(string name, Type dataType) : this(name, null, dataType)
        {
        }

        /// <summary>
        /// The dataType is not kept in this stub, unlike Xceed's item property, which exposes it as
        /// DataType.
        /// </summary>
        public DataGridItemProperty(string name, string valuePath, Type dataType)
        {
            Name = name;
            ValuePath = valuePath;
        }

        public string Name { get; }
        public string ValuePath { get; }
    }

    public class DataGridGroupDescription : PropertyGroupDescription
    {
        private IComparer _sortComparer;

        public DataGridGroupDescription()
        {
        }

        public DataGridGroupDescription(string propertyName) : base(propertyName)
        {
        }

        internal DataGridCollectionView View { get; set; }

        // Orders the groups by their names (WPF hands the comparer the groups themselves).
        public IComparer SortComparer
        {
            get { return _sortComparer; }
            set
            {
                _sortComparer = value;
                CustomSort = value == null ? null : new GroupNameComparer(value);
            }
        }

        public override object GroupNameFromItem(object item, int level, CultureInfo culture)
        {
            string valuePath = View?.ItemProperties.FirstOrDefault(p => p.Name == PropertyName)?.ValuePath;
            return valuePath == null
                ? base.GroupNameFromItem(item, level, culture)
                : new PropertyGroupDescription(valuePath).GroupNameFromItem(item, level, culture);
        }

        private class GroupNameComparer : IComparer
        {
            private readonly IComparer _comparer;

            public GroupNameComparer(IComparer comparer)
            {
                _comparer = comparer;
            }

            public int Compare(object x, object y) =>
                _comparer.Compare((x as CollectionViewGroup)?.Name ?? x, (y as CollectionViewGroup)?.Name ?? y);
        }
    }

    public class Group
    {
        private readonly CollectionViewGroup _group;

        internal Group(CollectionViewGroup group)
        {
            _group = group;
        }

        public IList<object> GetItems() => _group.GetItems();
    }

    public struct GroupHeaderFooterItem
    {
        public static readonly GroupHeaderFooterItem Empty = default(GroupHeaderFooterItem);

        public GroupHeaderFooterItem(CollectionViewGroup group)
        {
            Group = group;
        }

        public CollectionViewGroup Group { get; }
    }

    public static class CollectionViewGroupExtensions
    {
        public static IList<object> GetItems(this CollectionViewGroup collectionViewGroup) => collectionViewGroup.Items;
    }
}
