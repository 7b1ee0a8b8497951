/*
 * While the view is loaded, keeps property-change handlers on each unit of Root's active site. The
 * handlers follow the active site when it changes and follow units as they are added or removed.
 * ShowRelatedData and Position changes are raised as events that carry the unit; IsSelected
 * changes go to a hook that does nothing here. ViewLoaded and ViewUnloaded must be paired, because
 * loading subscribes to Root.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Common
{
    /// <summary>
    /// Base of view models that follow the units of the active site: between ViewLoaded and ViewUnloaded
    /// it reports units whose ShowRelatedData, selection or position changes.
    /// </summary>
    public class UnitsViewModel : NotificationObject
    {
        private readonly Root _root;
        /// <summary>
        /// The site whose Units collection and units carry this model's handlers; null while
        /// unloaded.
        /// </summary>
        private Site _site;

        public UnitsViewModel(Root root)
        {
            _root = root;
        }

        public event EventHandler<UnitChangedEventArgs> UnitShowRelatedDataChanged;
        public event EventHandler<UnitChangedEventArgs> UnitPositionChanged;

        public virtual void ViewLoaded()
        {
            _root.ActiveSiteChanged += Root_ActiveSiteChanged;
            Attach(_root.ActiveSite);
        }

        public virtual void ViewUnloaded()
        {
            _root.ActiveSiteChanged -= Root_ActiveSiteChanged;
            Attach(null);
        }

        protected virtual void OnUnitShowRelatedDataChanged(object sender, UnitChangedEventArgs e) => UnitShowRelatedDataChanged?.Invoke(sender, e);

        /// <summary>
        /// Called for selection changes of active-site units; does nothing unless overridden.
        /// </summary>
        protected virtual void OnUnitIsSelectedChanged(object sender, UnitChangedEventArgs e)
        {
        }

        private void Attach(Site site)
        {
            // Detaches from the old site first, so units of a site that is no longer active stop
            // reaching this model.
            if (_site != null)
            {
                _site.Units.CollectionChanged -= Units_CollectionChanged;
                foreach (var unit in _site.Units)
                    unit.PropertyChanged -= Unit_PropertyChanged;
            }
            _site = site;
            if (_site != null)
            {
                _site.Units.CollectionChanged += Units_CollectionChanged;
                foreach (var unit in _site.Units)
                    unit.PropertyChanged += Unit_PropertyChanged;
            }
        }

        private void Root_ActiveSiteChanged(object sender, EventArgs e) => Attach(_root.ActiveSite);

        private void Units_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Adds, removes and replaces carry their units in OldItems and NewItems, so the unit
            // handler moves with them.
            if (e.OldItems != null)
                foreach (Unit unit in e.OldItems)
                    unit.PropertyChanged -= Unit_PropertyChanged;
            if (e.NewItems != null)
                foreach (Unit unit in e.NewItems)
                    unit.PropertyChanged += Unit_PropertyChanged;
        }

        private void Unit_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The events are raised with this model as sender; the changed unit travels in the
            // args.
            var args = new UnitChangedEventArgs { Unit = (Unit)sender };
            switch (e.PropertyName)
            {
                case nameof(Unit.ShowRelatedData):
                    OnUnitShowRelatedDataChanged(this, args);
                    break;
                case nameof(Unit.IsSelected):
                    OnUnitIsSelectedChanged(this, args);
                    break;
                case nameof(Unit.Position):
                    UnitPositionChanged?.Invoke(this, args);
                    break;
            }
        }
    }

    public class UnitChangedEventArgs : EventArgs
    {
        public Unit Unit { get; set; }
    }
}
