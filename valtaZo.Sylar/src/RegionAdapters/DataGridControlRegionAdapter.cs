/*
 * Adapts an Xceed DataGridControl as a Prism region. Region views that are ColumnBase become grid
 * columns, and later additions and removals of views are mirrored onto Columns.
 */
using System.Linq;
using Microsoft.Practices.Prism.Regions;
using Xceed.Wpf.DataGrid;

namespace valtaZo.Sylar.RegionAdapters
{
    /// <summary>
    /// Makes an Xceed DataGridControl a region whose views are its columns.
    /// </summary>
    public class DataGridControlRegionAdapter : RegionAdapterBase<DataGridControl>
    {
        public DataGridControlRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory)
            : base(regionBehaviorFactory)
        {
        }

        protected override void Adapt(IRegion region, DataGridControl regionTarget)
        {
            // Views that are not ColumnBase are skipped by OfType rather than failing.
            foreach (var column in region.Views.OfType<ColumnBase>()) regionTarget.Columns.Add(column);
            region.Views.CollectionChanged += (sender, e) =>
            {
                if (e.NewItems != null) foreach (var column in e.NewItems.OfType<ColumnBase>()) regionTarget.Columns.Add(column);
                if (e.OldItems != null) foreach (var column in e.OldItems.OfType<ColumnBase>()) regionTarget.Columns.Remove(column);
            };
        }

        protected override IRegion CreateRegion()
        {
            // An AllActiveRegion keeps every added view active, so all columns show together.
            return new AllActiveRegion();
        }
    }
}
