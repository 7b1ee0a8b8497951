using Microsoft.Practices.Prism.Regions;
using Xceed.Wpf.DataGrid;

namespace valtaZo.Sylar.RegionAdapters
{
    /// <summary>
    /// Makes an Xceed DataGridControl a region that shows all its views as its items.
    /// </summary>
    public class DataGridControlRegionAdapter : RegionAdapterBase<DataGridControl>
    {
        public DataGridControlRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory)
            : base(regionBehaviorFactory)
        {
        }

        protected override void Adapt(IRegion region, DataGridControl regionTarget)
        {
            regionTarget.ItemsSource = region.Views;
        }

        protected override IRegion CreateRegion()
        {
            return new AllActiveRegion();
        }
    }
}
