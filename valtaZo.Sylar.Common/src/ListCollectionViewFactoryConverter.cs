/*
 * Wraps a bound IList in a new ListCollectionViewEx and configures it with up to five sort keys
 * and five grouping levels set as converter properties. Unset or empty property names are skipped.
 * Descriptions are added in numeric order, so lower numbers take precedence. Each Convert call
 * builds a fresh view, so changing these properties later affects only views created afterwards.
 * The conversion is one-way.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.ComponentModel;
using System.Collections;
using System.Globalization;


namespace valtaZo.Sylar.Common
{
    /// <summary>
    /// Implements the IValueConverter. This converter wraps an IList in a ListCollectionView 
    /// and applies a sorting and/or grouping description to the returned view.    
    /// </summary>
    [ValueConversion(typeof(IList), typeof(ListCollectionViewEx))]
    public class ListCollectionViewFactoryConverter  : IValueConverter
    {
        /// <summary>
        /// Sort keys in priority order; each pairs with the SortDirection of the same number.
        /// </summary>
        public string SortProperty1 { get; set; }
        public string SortProperty2 { get; set; }
        public string SortProperty3 { get; set; }
        public string SortProperty4 { get; set; }
        public string SortProperty5 { get; set; }

        /// <summary>
        /// Each direction is ignored unless the SortProperty with the same number is set.
        /// </summary>
        public ListSortDirection SortDirection1 { get; set; }
        public ListSortDirection SortDirection2 { get; set; }
        public ListSortDirection SortDirection3 { get; set; }
        public ListSortDirection SortDirection4 { get; set; }
        public ListSortDirection SortDirection5 { get; set; }

        /// <summary>
        /// Grouping levels: GroupProperty1 forms the outermost groups and each later one nests
        /// inside the previous.
        /// </summary>
        public string GroupProperty1 { get; set; }
        public string GroupProperty2 { get; set; }
        public string GroupProperty3 { get; set; }
        public string GroupProperty4 { get; set; }
        public string GroupProperty5 { get; set; }

        public ListCollectionViewFactoryConverter()
        {
            SortDirection1 = ListSortDirection.Ascending;
            SortDirection2 = ListSortDirection.Ascending;
            SortDirection3 = ListSortDirection.Ascending;
            SortDirection4 = ListSortDirection.Ascending;
            SortDirection5 = ListSortDirection.Ascending;
        }

        // Implement IValueConverter.
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not an IList, null included, passes through unchanged, so the
            // target receives the raw value.
            if (value is IList == false)
            {
                return value;
            }

            // A new view per call means views returned earlier keep their own sort and group
            // settings.
            var collectionView = new ListCollectionViewEx(value as IList);
            // Gaps are allowed: with only SortProperty2 set, it becomes the sole and therefore
            // primary sort key.
            if (!String.IsNullOrEmpty(SortProperty1))
            {
                collectionView.SortDescriptions.Add(new SortDescription(SortProperty1, SortDirection1));
            }
            if (!String.IsNullOrEmpty(SortProperty2))
            {
                collectionView.SortDescriptions.Add(new SortDescription(SortProperty2, SortDirection2));
            }
            if (!String.IsNullOrEmpty(SortProperty3))
            {
                collectionView.SortDescriptions.Add(new SortDescription(SortProperty3, SortDirection3));
            }
            if (!String.IsNullOrEmpty(SortProperty4))
            {
                collectionView.SortDescriptions.Add(new SortDescription(SortProperty4, SortDirection4));
            }
            if (!String.IsNullOrEmpty(SortProperty5))
            {
                collectionView.SortDescriptions.Add(new SortDescription(SortProperty5, SortDirection5));
            }
            // Grouping is independent of the sort descriptions; within each group, items keep the
            // order the sort keys give them.
            if (!String.IsNullOrEmpty(GroupProperty1))
            {
                collectionView.GroupDescriptions.Add(new PropertyGroupDescription(GroupProperty1));                
            }
            if (!String.IsNullOrEmpty(GroupProperty2))
            {
                collectionView.GroupDescriptions.Add(new PropertyGroupDescription(GroupProperty2));
            }
            if (!String.IsNullOrEmpty(GroupProperty3))
            {
                collectionView.GroupDescriptions.Add(new PropertyGroupDescription(GroupProperty3));
            }
            if (!String.IsNullOrEmpty(GroupProperty4))
            {
                collectionView.GroupDescriptions.Add(new PropertyGroupDescription(GroupProperty4));
            }
            if (!String.IsNullOrEmpty(GroupProperty5))
            {
                collectionView.GroupDescriptions.Add(new PropertyGroupDescription(GroupProperty5));
            }
            // The binding target receives this view in place of the original list.
            return collectionView;
        }

        // Not supported.
        public object ConvertBack(object value, Type targetType, 
            object parameter, CultureInfo culture)
        {
            // Writing back to the source is not supported, so a two-way binding would throw here.
            throw new NotSupportedException();
        }
    }

}
