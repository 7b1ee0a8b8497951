// Stand-in for Prism 4: region adapters, which make a region out of a control and show its views in it.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Microsoft.Practices.Prism.Regions
{
    public interface IRegionBehaviorFactory { }

    public class RegionBehaviorFactory : IRegionBehaviorFactory { }

    public interface IRegionAdapter
    {
        IRegion Initialize(object regionTarget, string regionName);
    }

    public class RegionAdapterMappings
    {
        private readonly Dictionary<Type, IRegionAdapter> _mappings = new Dictionary<Type, IRegionAdapter>();

        /// <summary>
        /// Overwrites an earlier mapping for the type; Prism 4 throws when the type is already
        /// mapped.
        /// </summary>
        public void RegisterMapping(Type controlType, IRegionAdapter adapter) => _mappings[controlType] = adapter;

        public IRegionAdapter GetMapping(Type controlType)
        {
            for (var type = controlType; type != null; type = type.BaseType)
                if (_mappings.TryGetValue(type, out var adapter)) return adapter;
            throw new KeyNotFoundException($"No region adapter is registered for {controlType}.");
        }
    }

    public abstract class RegionAdapterBase<T> : IRegionAdapter where T : class
    {
        protected RegionAdapterBase(IRegionBehaviorFactory regionBehaviorFactory) { RegionBehaviorFactory = regionBehaviorFactory; }

        public IRegionBehaviorFactory RegionBehaviorFactory { get; set; }

        public IRegion Initialize(T regionTarget, string regionName)
        {
            var region = CreateRegion();
            region.Name = regionName;
            Adapt(region, regionTarget);
            AttachBehaviors(region, regionTarget);
            return region;
        }

        IRegion IRegionAdapter.Initialize(object regionTarget, string regionName) => Initialize((T)regionTarget, regionName);

        /// <summary>
        /// Empty, so no region behaviors are attached; Prism 4 attaches the factory's default
        /// behaviors here.
        /// </summary>
        protected virtual void AttachBehaviors(IRegion region, T regionTarget) { }

        protected abstract void Adapt(IRegion region, T regionTarget);

        protected abstract IRegion CreateRegion();
    }

    // Shows the active view; the first view added becomes active when none is.
    public class ContentControlRegionAdapter : RegionAdapterBase<ContentControl>
    {
        public ContentControlRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory) : base(regionBehaviorFactory) { }

        /// <summary>
        /// Any existing Content is replaced; Prism 4 throws when the control's Content is already
        /// set or bound.
        /// </summary>
        protected override void Adapt(IRegion region, ContentControl regionTarget)
        {
            region.ActiveViews.CollectionChanged += (s, e) => regionTarget.Content = region.ActiveViews.FirstOrDefault();
            region.Views.CollectionChanged += (s, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Add && !region.ActiveViews.Any()) region.Activate(e.NewItems[0]);
            };
        }

        protected override IRegion CreateRegion() => new SingleActiveRegion();
    }

    // Shows all views; items already in the control become views of the region.
    public class ItemsControlRegionAdapter : RegionAdapterBase<ItemsControl>
    {
        public ItemsControlRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory) : base(regionBehaviorFactory) { }

        protected override void Adapt(IRegion region, ItemsControl regionTarget) => ShowViews(region, regionTarget);

        internal static void ShowViews(IRegion region, ItemsControl regionTarget)
        {
            if (regionTarget.Items.Count > 0)
            {
                var items = regionTarget.Items.Cast<object>().ToList();
                regionTarget.Items.Clear();
                foreach (var item in items) region.Add(item);
            }
            // Any existing ItemsSource is replaced; Prism 4 throws when the control's ItemsSource
            // is already set or bound.
            regionTarget.ItemsSource = region.Views;
        }

        protected override IRegion CreateRegion() => new AllActiveRegion();
    }

    // Shows all views; the selected item is the active view.
    public class SelectorRegionAdapter : RegionAdapterBase<Selector>
    {
        public SelectorRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory) : base(regionBehaviorFactory) { }

        protected override void Adapt(IRegion region, Selector regionTarget)
        {
            ItemsControlRegionAdapter.ShowViews(region, regionTarget);
            regionTarget.SelectionChanged += (s, e) =>
            {
                if (e.OriginalSource != regionTarget) return;
                foreach (var view in e.RemovedItems) if (region.ActiveViews.Contains(view)) region.Deactivate(view);
                foreach (var view in e.AddedItems) if (region.Views.Contains(view) && !region.ActiveViews.Contains(view)) region.Activate(view);
            };
            region.ActiveViews.CollectionChanged += (s, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Add) regionTarget.SelectedItem = e.NewItems[0];
                else if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems.Contains(regionTarget.SelectedItem)) regionTarget.SelectedItem = null;
            };
        }

        protected override IRegion CreateRegion() => new Region();
    }
}
