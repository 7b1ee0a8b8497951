// Stand-in for Prism 4: regions. A host element named with RegionManager.RegionName gets a region (through the
// adapter mapped to its type) when it loads or when the regions are updated; the region joins the region
// manager found up the element tree, receives the views registered for its name and passes its context on.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Microsoft.Practices.ServiceLocation;

namespace Microsoft.Practices.Prism.Regions
{
    public interface IViewsCollection : IEnumerable<object>, INotifyCollectionChanged
    {
        bool Contains(object value);
    }

    internal sealed class ViewsCollection : ObservableCollection<object>, IViewsCollection { }

    public interface IRegionCollection
    {
        IRegion this[string regionName] { get; }
    }

    public interface IRegionManager
    {
        IRegionCollection Regions { get; }
    }

    public interface IRegion
    {
        string Name { get; set; }
        IRegionManager RegionManager { get; set; }
        IViewsCollection Views { get; }
        IViewsCollection ActiveViews { get; }
        object Context { get; set; }
        Comparison<object> SortComparison { get; set; }
        IRegionManager Add(object view);
        IRegionManager Add(object view, string viewName, bool createRegionManagerScope);
        void Remove(object view);
        void Activate(object view);
        void Deactivate(object view);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ViewSortHintAttribute : Attribute
    {
        public ViewSortHintAttribute(string hint) { Hint = hint; }

        public string Hint { get; }
    }

    public class Region : IRegion
    {
        private readonly List<object> _added = new List<object>();
        private readonly ViewsCollection _views = new ViewsCollection();
        private readonly ViewsCollection _active = new ViewsCollection();
        private Comparison<object> _sortComparison = DefaultSortComparison;
        private object _context;
        internal DependencyObject Host;

        public Region()
        {
            ActiveViews.CollectionChanged += (s, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Move) return;
                foreach (var view in e.OldItems ?? new object[0]) SetIsActive(view, false);
                foreach (var view in e.NewItems ?? new object[0]) SetIsActive(view, true);
            };
        }

        public string Name { get; set; }
        public IRegionManager RegionManager { get; set; }
        public IViewsCollection Views => _views;
        public virtual IViewsCollection ActiveViews => _active;

        public object Context
        {
            get { return _context; }
            set
            {
                if (Equals(_context, value)) return;
                _context = value;
                foreach (var view in _added.OfType<DependencyObject>()) RegionContext.GetObservableContext(view).Value = value;
                Host?.SetCurrentValue(Regions.RegionManager.RegionContextProperty, value);
            }
        }

        // Views are kept ordered by this comparison (by default their ViewSortHint); equal views keep the order they were added in.
        public Comparison<object> SortComparison
        {
            get { return _sortComparison; }
            set
            {
                _sortComparison = value;
                var sorted = _added.OrderBy(v => v, Comparer<object>.Create(value)).ToList();
                for (int i = 0; i < sorted.Count; i++)
                {
                    int j = _views.IndexOf(sorted[i]);
                    if (j != i) _views.Move(j, i);
                }
            }
        }

        public IRegionManager Add(object view) => Add(view, null, false);

        /// <summary>
        /// In this stub, viewName is ignored and a view already in the region is inserted a second
        /// time. Prism instead keeps the name for GetView and throws when the view or the name is
        /// already present.
        /// </summary>
        public virtual IRegionManager Add(object view, string viewName, bool createRegionManagerScope)
        {
            var manager = createRegionManagerScope ? new RegionManager() : RegionManager;
            if (view is DependencyObject d)
            {
                Regions.RegionManager.SetRegionManager(d, manager);
                RegionContext.GetObservableContext(d).Value = _context;
            }
            _added.Add(view);
            int index = _views.Count;
            while (index > 0 && _sortComparison(_views[index - 1], view) > 0) index--;
            _views.Insert(index, view);
            return manager;
        }

        /// <summary>
        /// A view the region does not contain is passed over here without error, unlike Prism,
        /// which throws ArgumentException.
        /// </summary>
        public virtual void Remove(object view)
        {
            _active.Remove(view);
            _added.Remove(view);
            _views.Remove(view);
            if (view is DependencyObject d)
            {
                if (Regions.RegionManager.GetRegionManager(d) == RegionManager) d.ClearValue(Regions.RegionManager.RegionManagerProperty);
                RegionContext.GetObservableContext(d).Value = null;
            }
        }

        /// <summary>
        /// Any view can be made active here, even one never added to Views, unlike Prism, which
        /// throws ArgumentException for a view the region does not contain.
        /// </summary>
        public virtual void Activate(object view)
        {
            if (!_active.Contains(view)) _active.Add(view);
        }

        /// <summary>
        /// Deactivating a view the region does not contain does nothing here, unlike Prism, which
        /// throws ArgumentException.
        /// </summary>
        public virtual void Deactivate(object view) => _active.Remove(view);

        private static void SetIsActive(object view, bool isActive)
        {
            if (view is IActiveAware activeAware) activeAware.IsActive = isActive;
            if ((view as FrameworkElement)?.DataContext is IActiveAware model && model != view) model.IsActive = isActive;
        }

        private static string Hint(object view) => view?.GetType().GetCustomAttributes(typeof(ViewSortHintAttribute), true).Cast<ViewSortHintAttribute>().FirstOrDefault()?.Hint;

        private static int DefaultSortComparison(object x, object y) => string.CompareOrdinal(Hint(x), Hint(y));
    }

    public class SingleActiveRegion : Region
    {
        public override void Activate(object view)
        {
            foreach (var other in ActiveViews.Where(v => v != view).ToList()) Deactivate(other);
            base.Activate(view);
        }
    }

    public class AllActiveRegion : Region
    {
        public override IViewsCollection ActiveViews => Views;

        public override void Activate(object view) { }

        /// <summary>
        /// Deactivate is silently ignored here, unlike Prism's AllActiveRegion, which throws
        /// InvalidOperationException because every view in that region stays active.
        /// </summary>
        public override void Deactivate(object view) { }
    }

    public static class RegionContext
    {
        private static readonly DependencyProperty ObservableRegionContextProperty =
            DependencyProperty.RegisterAttached("ObservableRegionContext", typeof(ObservableObject<object>), typeof(RegionContext), null);

        public static ObservableObject<object> GetObservableContext(DependencyObject view)
        {
            var context = (ObservableObject<object>)view.GetValue(ObservableRegionContextProperty);
            if (context == null) view.SetValue(ObservableRegionContextProperty, context = new ObservableObject<object>());
            return context;
        }

        // The context of the nearest enclosing view that has one, which a nested region takes over.
        internal static ObservableObject<object> FindEnclosing(DependencyObject element)
        {
            for (var d = RegionManager.Parent(element); d != null; d = RegionManager.Parent(d))
                if (d.GetValue(ObservableRegionContextProperty) is ObservableObject<object> context && context.Value != null) return context;
            return null;
        }
    }

    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty =
            DependencyProperty.RegisterAttached("RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(OnRegionNameChanged));
        public static readonly DependencyProperty RegionManagerProperty =
            DependencyProperty.RegisterAttached("RegionManager", typeof(IRegionManager), typeof(RegionManager), null);
        public static readonly DependencyProperty RegionContextProperty =
            DependencyProperty.RegisterAttached("RegionContext", typeof(object), typeof(RegionManager), new PropertyMetadata(OnRegionContextChanged));
        private static readonly DependencyProperty ObservableRegionProperty =
            DependencyProperty.RegisterAttached("ObservableRegion", typeof(ObservableObject<IRegion>), typeof(RegionManager), null);

        private static readonly List<WeakReference> Hosts = new List<WeakReference>();
        private static readonly List<WeakReference> CreatedRegions = new List<WeakReference>();
        private static readonly Dictionary<string, List<Func<object>>> RegisteredViews = new Dictionary<string, List<Func<object>>>();

        private readonly RegionCollection _regions;

        public RegionManager() { _regions = new RegionCollection(this); }

        public IRegionCollection Regions => _regions;

        public static string GetRegionName(DependencyObject element) => (string)element.GetValue(RegionNameProperty);
        public static void SetRegionName(DependencyObject element, string value) => element.SetValue(RegionNameProperty, value);
        public static IRegionManager GetRegionManager(DependencyObject element) => (IRegionManager)element.GetValue(RegionManagerProperty);
        public static void SetRegionManager(DependencyObject element, IRegionManager value) => element.SetValue(RegionManagerProperty, value);
        public static object GetRegionContext(DependencyObject element) => element.GetValue(RegionContextProperty);
        public static void SetRegionContext(DependencyObject element, object value) => element.SetValue(RegionContextProperty, value);

        public static ObservableObject<IRegion> GetObservableRegion(DependencyObject view)
        {
            var region = (ObservableObject<IRegion>)view.GetValue(ObservableRegionProperty);
            if (region == null) view.SetValue(ObservableRegionProperty, region = new ObservableObject<IRegion>());
            return region;
        }

        // Creates the regions of the named hosts that have none yet and moves each region to the manager now found above its host.
        public static void UpdateRegions()
        {
            Hosts.RemoveAll(w => !w.IsAlive);
            for (int i = 0; i < Hosts.Count; i++)
                if (Hosts[i].Target is DependencyObject host) Update(host);
        }

        private static void OnRegionNameChanged(DependencyObject host, DependencyPropertyChangedEventArgs e)
        {
            Hosts.Add(new WeakReference(host));
            if (host is FrameworkElement element) element.Loaded += (s, a) => Update(host);
        }

        private static void OnRegionContextChanged(DependencyObject host, DependencyPropertyChangedEventArgs e)
        {
            var region = HostedRegion(host);
            if (region != null) region.Context = e.NewValue;
        }

        private static IRegion HostedRegion(DependencyObject host) => (host.GetValue(ObservableRegionProperty) as ObservableObject<IRegion>)?.Value;

        private static void Update(DependencyObject host)
        {
            if (!host.CheckAccess()) return;
            var observable = GetObservableRegion(host);
            var region = observable.Value;
            bool created = region == null;
            if (created)
            {
                var adapter = ServiceLocator.Current.GetInstance<RegionAdapterMappings>().GetMapping(host.GetType());
                region = adapter.Initialize(host, GetRegionName(host));
                observable.Value = region;
                if (region is Region r) r.Host = host;
                if (host.ReadLocalValue(RegionContextProperty) != DependencyProperty.UnsetValue) region.Context = GetRegionContext(host);
                else if (RegionContext.FindEnclosing(host) is ObservableObject<object> enclosing)
                {
                    region.Context = enclosing.Value;
                    enclosing.PropertyChanged += (s, a) => region.Context = enclosing.Value;
                }
                CreatedRegions.Add(new WeakReference(region));
            }

            var manager = FindRegionManager(host);
            if (manager != region.RegionManager)
            {
                (region.RegionManager as RegionManager)?._regions.Remove(region);
                (manager as RegionManager)?._regions.Add(region);
            }

            if (created && RegisteredViews.TryGetValue(region.Name, out var views)) foreach (var view in views.ToList()) region.Add(view());
        }

        internal static DependencyObject Parent(DependencyObject d) => LogicalTreeHelper.GetParent(d) ?? (d is Visual || d is Visual3D ? VisualTreeHelper.GetParent(d) : null);

        private static IRegionManager FindRegionManager(DependencyObject d)
        {
            for (; d != null; d = Parent(d))
                if (GetRegionManager(d) is IRegionManager manager) return manager;
            return null;
        }

        // Each registered view is added to every region of that name, present and future.
        internal static void RegisterView(string regionName, Func<object> getView)
        {
            if (!RegisteredViews.TryGetValue(regionName, out var views)) RegisteredViews.Add(regionName, views = new List<Func<object>>());
            views.Add(getView);
            CreatedRegions.RemoveAll(w => !w.IsAlive);
            foreach (var region in CreatedRegions.Select(w => w.Target as IRegion).Where(r => r != null && r.Name == regionName).ToList()) region.Add(getView());
        }

        private sealed class RegionCollection : IRegionCollection
        {
            private readonly RegionManager _owner;
            private readonly Dictionary<string, IRegion> _regions = new Dictionary<string, IRegion>();

            public RegionCollection(RegionManager owner) { _owner = owner; }

            public IRegion this[string regionName]
            {
                get
                {
                    UpdateRegions();
                    return _regions.TryGetValue(regionName, out var region) ? region : throw new KeyNotFoundException($"The region manager does not contain the region {regionName}.");
                }
            }

            /// <summary>
            /// In this stub, a region whose name is already held replaces the held one. Prism
            /// instead throws ArgumentException for a duplicate region name.
            /// </summary>
            public void Add(IRegion region)
            {
                _regions[region.Name] = region;
                region.RegionManager = _owner;
            }

            public void Remove(IRegion region)
            {
                if (_regions.TryGetValue(region.Name, out var held) && held == region) _regions.Remove(region.Name);
                region.RegionManager = null;
            }
        }
    }

    public static class RegionManagerExtensions
    {
        public static IRegionManager RegisterViewWithRegion(this IRegionManager regionManager, string regionName, Func<object> getContentDelegate)
        {
            RegionManager.RegisterView(regionName, getContentDelegate);
            return regionManager;
        }

        public static IRegionManager RegisterViewWithRegion(this IRegionManager regionManager, string regionName, Type viewType) =>
            RegisterViewWithRegion(regionManager, regionName, () => ServiceLocator.Current.GetInstance(viewType));
    }
}
