/*
 * Supplies the navigation list with a name-sorted view of the active site's units, optionally
 * grouped by category, plus one filter item per device category. ViewLoaded subscribes to site and
 * unit-collection events and builds the view, and the view's setter adds sorting, grouping and
 * filter items. A site change clears the filters and builds a new view, and each change to the
 * units collection adds filter items for new categories. Filter items call
 * RaiseFilterItemsPropertyChanged so FilterItems bindings refresh when a checkbox changes.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.ServiceLocation;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Views
{
    internal class UnitsNavigationViewModel : NotificationObject
    {
        #region Member Data

        private ICollectionView _unitsCollectionView;

        /// <summary>
        /// Between site changes this only grows; Instance_ActiveSiteChanged is the one place that
        /// clears it.
        /// </summary>
        private readonly UnitFilterItemCollection _filterItems = new UnitFilterItemCollection();

        private bool _groupByCategory;
        private bool _groupByNone;

        #endregion // Member Data

        #region Constructors

        public UnitsNavigationViewModel()
        {            
        }

        #endregion // Constructors

        #region Public Methods

        /// <summary>
        /// Categories outside 1–254 are skipped and duplicates collapse. Categories that already
        /// have an item are left alone, so existing check states survive. For example, units with
        /// categories 3, 3, 0 and 7 plus an existing item for 3 add only one new checked item, for
        /// 7.
        /// </summary>
        public void UpdateFilterItems()
        {
            // Build filter items
            var deviceCategories = Root.Instance.ActiveSite.Units.Select(u => u.DeviceCategory).Where(c => (c > 0) && (c < 255)).Distinct();

            foreach (var deviceCategory in deviceCategories)
            {
                if (_filterItems.Any(i => i.DeviceCategory == deviceCategory)) continue;

                var newFilterItem = new UnitFilterItemViewModel(this) { DeviceCategory = deviceCategory, IsChecked = true };
                _filterItems.Add(newFilterItem);
            }
        }

        #endregion // Public Methods

        #region Private Methods

        private void RegisterEventHandlers()
        {
            Root.Instance.ActiveSiteChanged += Instance_ActiveSiteChanged;
            Root.Instance.ActiveSiteChanging += Instance_ActiveSiteChanging;

            // Hooks the current site's units. Later sites are hooked in
            // Instance_ActiveSiteChanging, which also unhooks the old site.
            Root.Instance.ActiveSite.Units.CollectionChanged += Units_CollectionChanged;
        }

        private void UnregisterEventHandlers()
        {
            Root.Instance.ActiveSiteChanged -= Instance_ActiveSiteChanged;
            Root.Instance.ActiveSiteChanging -= Instance_ActiveSiteChanging;

            Root.Instance.ActiveSite.Units.CollectionChanged -= Units_CollectionChanged;
        }

        /// <summary>
        /// Runs for each new collection view, so every view gets the name sort and the current
        /// grouping choice. It then tops up the filter items from the units.
        /// </summary>
        private void OnUnitCollectionViewChanged()
        {
            // Setup default sorting
            _unitsCollectionView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));

            // Setup grouping if this the current default
            if (_groupByCategory)
            {
                _unitsCollectionView.GroupDescriptions.Add(new PropertyGroupDescription("DeviceCategory"));                
            }

            UpdateFilterItems();
        }

        #endregion // Private Methods

        #region Public Methods

        public void ViewLoaded()
        {
            RegisterEventHandlers();
            // Assigning through the property triggers sort, grouping and filter-item setup. Each
            // load builds a new view, so the setter's equality check always passes.
            UnitCollectionView = new ListCollectionViewEx(Root.Instance.ActiveSite.Units);
        }

        public void ViewUnloaded()
        {
            UnregisterEventHandlers();
        }

        /// <summary>
        /// Re-raises FilterItems although the collection object is unchanged, so multi-bindings
        /// such as the category filter converter run again after a checkbox changes.
        /// </summary>
        public void RaiseFilterItemsPropertyChanged()
        {
            RaisePropertyChanged(() => FilterItems);
        }

        public ICollectionView UnitCollectionView
        {
            get { return _unitsCollectionView; }
            private set
            {
                if (value != _unitsCollectionView)
                {
                    _unitsCollectionView = value;
                    RaisePropertyChanged(() => UnitCollectionView);
                    OnUnitCollectionViewChanged();
                }
            }
        }

        public ObservableCollection<UnitFilterItemViewModel> FilterItems
        {
            get { return _filterItems; }
        }

        public bool GroupByCategory
        {
            get { return _groupByCategory; }
            set
            {
                if (value != _groupByCategory)
                {
                    _groupByCategory = value;
                    RaisePropertyChanged(() => GroupByCategory);
                    // Turning grouping on clears GroupByNone first. Turning it off adds or removes
                    // nothing; grouping is cleared only through GroupByNone. The two setters call
                    // each other, but the equality checks stop the recursion after one step.
                    if (value)
                    {
                        GroupByNone = false;
                        _unitsCollectionView.GroupDescriptions.Add(new PropertyGroupDescription("DeviceCategory"));
                    }
                }
            }
        }

        public bool GroupByNone
        {
            get { return _groupByNone; }
            set
            {
                if (value != _groupByNone)
                {
                    _groupByNone = value;
                    RaisePropertyChanged(() => GroupByNone);
                    if (value)
                    {
                        // Clears every group description on the current view. The GroupByCategory
                        // call above does nothing more, because only a true value acts there.
                        GroupByCategory = false;
                        _unitsCollectionView.GroupDescriptions.Clear();
                    }
                }
            }
        }

        #endregion // Public Methods

        #region Event Handlers

        #region Instance_ActiveSiteChanged

        private void Instance_ActiveSiteChanged(object sender, System.EventArgs e)
        {
            // Filters are cleared before the new view is built, because the view setter refills
            // them from the new site's units.
            _filterItems.Clear();
            UnitCollectionView = new ListCollectionViewEx(Root.Instance.ActiveSite.Units);
        }

        #endregion

        #region Instance_ActiveSiteChanging

        private void Instance_ActiveSiteChanging(object sender, ActiveSiteChangingEventArgs e)
        {
            // Runs before the switch and moves the units handler from the old site's collection to
            // the new one. This way only the active site's additions create filter items.
            if (e.OldSite != null) e.OldSite.Units.CollectionChanged -= Units_CollectionChanged;
            if (e.NewSite != null) e.NewSite.Units.CollectionChanged += Units_CollectionChanged;
        }

        #endregion

        #region CollectionChanged

        private void Units_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateFilterItems();
        }

        #endregion

        #endregion // Event Handlers
    }
}
