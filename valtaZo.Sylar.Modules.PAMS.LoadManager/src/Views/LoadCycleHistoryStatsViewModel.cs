/*
 * Shows load cycle statistics as a tree of material groups and refreshes it when materials, load
 * cycles, the replay time or the unit's related data change. ViewLoaded subscribes to these
 * sources, increments the server's load cycle reference counter, and queues a tree build followed
 * by a value update; ViewUnloaded undoes the subscriptions and the counter. Rebuilds and updates
 * are not run inline. Each sets a dirty flag and queues a background dispatcher operation, so a
 * burst of events collapses into one rebuild and one update. An update runs only once the tree is
 * valid, so it always acts on the current RootNode.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager.Views
{
    class LoadCycleHistoryStatsViewModel : UnitsViewModel
    {
        private readonly Root _root;
        private LoadCycleHistoryStatsTreeNode _rootNode;
        private bool _isTreeInvalid;
        private bool _isInvalid;

        /// <summary>
        /// Names of the properties declared on ISelectable, found by reflection. Property changes
        /// with these names are treated as selection-only and do not trigger a rebuild or an
        /// update.
        /// </summary>
        private string[] ISelectablePropertyNames =
            typeof(ISelectable)
            .GetProperties()
            .Select(p => p.Name)
            .ToArray();

        public LoadCycleHistoryStatsViewModel(Root root)
            : base(root)
        {
            _root = root;
        }

        /// <summary>
        /// ReplayTimeChanged is attached only in the past time mode. Instance_TimeModeChanged keeps
        /// that subscription in step with later mode changes. Every existing material and load
        /// cycle also gets an item-level PropertyChanged handler here; items added later get theirs
        /// from the collection handlers.
        /// </summary>
        private void RegisterEventHandlers()
        {
            _root.TimeModeChanged += Instance_TimeModeChanged;

            if (_root.TimeMode == TimeMode.Past)
            {
                _root.ReplayTimeChanged += Instance_DisplayTimeChanged;
            }

            ServerRoot.Instance.MasterData.Materials.CollectionChanged += Materials_CollectionChanged;

            foreach (var material in ServerRoot.Instance.MasterData.Materials)
            {
                material.PropertyChanged += material_PropertyChanged;
            }

            ServerRoot.Instance.TruckLoadCycles.CollectionChanged += LoadCycles_CollectionChanged;

            foreach (var loadCycle in ServerRoot.Instance.TruckLoadCycles)
            {
                loadCycle.PropertyChanged += loadCycle_PropertyChanged;
            }
        }

        /// <summary>
        /// Mirrors RegisterEventHandlers step by step, so a view can be loaded and unloaded
        /// repeatedly without stacking handlers.
        /// </summary>
        private void UnregisterEventHandlers()
        {
            _root.TimeModeChanged -= Instance_TimeModeChanged;

            if (_root.TimeMode == TimeMode.Past)
            {
                _root.ReplayTimeChanged -= Instance_DisplayTimeChanged;
            }

            ServerRoot.Instance.MasterData.Materials.CollectionChanged -= Materials_CollectionChanged;

            foreach (var material in ServerRoot.Instance.MasterData.Materials)
            {
                material.PropertyChanged -= material_PropertyChanged;
            }

            ServerRoot.Instance.TruckLoadCycles.CollectionChanged -= LoadCycles_CollectionChanged;

            foreach (var loadCycle in ServerRoot.Instance.TruckLoadCycles)
            {
                loadCycle.PropertyChanged -= loadCycle_PropertyChanged;
            }
        }

        /// <summary>
        /// Builds a fresh tree with three children under the root: a Non waste group, a Waste group
        /// and an Unknown Material leaf. Each material becomes a leaf filtered by its material. For
        /// example, materials A (not waste) and B (waste) give Non waste [A], Waste [B], plus
        /// Unknown. With no materials, both groups are empty and only the Unknown leaf carries
        /// cycles. Every leaf gets the whole TruckLoadCycles collection with a predicate, so adding
        /// cycles never changes the tree's shape.
        /// </summary>
        private void DoBuildTree()
        {
            RootNode = new LoadCycleHistoryStatsTreeNode
            {
                Header = "Load cycles",
                Children = new LoadCycleHistoryStatsTreeNode[]
                {
                    new LoadCycleHistoryStatsTreeNode()
                    {
                        Header = "Non waste",
                        Children =
                            ServerRoot
                            .Instance
                            .MasterData
                            .Materials
                            .Where(m => !m.IsWaste)
                            .Select(m =>
                                new LoadCycleHistoryStatsLeafNode(
                                    ServerRoot.Instance.TruckLoadCycles,
                                    l => l.Material == m)
                                {
                                    Header = m.Name
                                })
                            .ToArray()
                    },
                    new LoadCycleHistoryStatsTreeNode()
                    {
                        Header = "Waste",
                        Children =
                            ServerRoot
                            .Instance
                            .MasterData
                            .Materials
                            .Where(m => m.IsWaste)
                            .Select(m =>
                                new LoadCycleHistoryStatsLeafNode(
                                    ServerRoot.Instance.TruckLoadCycles,
                                    l => l.Material == m)
                                {
                                    Header = m.Name
                                })
                            .ToArray()
                    },
                    new LoadCycleHistoryStatsLeafNode(
                        ServerRoot.Instance.TruckLoadCycles,
                        l => l.Material == null)
                    {
                        Header = "Unknown Material"
                    }
                }
            };
        }

        /// <summary>
        /// Coalesces rebuild requests. Suppose three calls arrive before the dispatcher runs. The
        /// first queued operation rebuilds and clears the flag, and the other two then find it
        /// false and do nothing.
        /// </summary>
        private void BuildTree()
        {
            _isTreeInvalid = true;

            Application.Current.Dispatcher.BeginInvoke(
                new ThreadStart(
                    () =>
                    {
                        if (_isTreeInvalid)
                        {
                            DoBuildTree();
                            _isTreeInvalid = false;
                        }
                    }),
                DispatcherPriority.Background
                );
        }

        /// <summary>
        /// Same coalescing as BuildTree. The extra !_isTreeInvalid check stops an update from
        /// reaching a tree that is still pending, including a null RootNode before the first build.
        /// Both operations are queued at Background priority, so a rebuild requested first runs
        /// first and the update after it then succeeds.
        /// </summary>
        private void Update()
        {
            _isInvalid = true;

            Application.Current.Dispatcher.BeginInvoke(
                new ThreadStart(
                    () =>
                    {
                        // If the tree is still invalid, _isInvalid stays set, so a later queued
                        // update still does the work.
                        if (_isInvalid && !_isTreeInvalid)
                        {
                            RootNode.Update();
                            _isInvalid = false;
                        }
                    }),
                DispatcherPriority.Background
                );
        }

        /// <summary>
        /// This only adjusts the replay time subscription; it does not update the tree by itself.
        /// </summary>
        private void Instance_TimeModeChanged(object sender, EventArgs e)
        {
            if (_root.TimeMode == TimeMode.Past)
            {
                _root.ReplayTimeChanged += Instance_DisplayTimeChanged;
            }
            else
            {
                _root.ReplayTimeChanged -= Instance_DisplayTimeChanged;
            }
        }

        private void Instance_DisplayTimeChanged(object sender, EventArgs e)
        {
            Update();
        }

        /// <summary>
        /// Moves item-level handlers from removed materials to added ones. It then rebuilds,
        /// because the tree's groups and headers come from the material list.
        /// </summary>
        private void Materials_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (var material in e.OldItems.Cast<Material>())
                {
                    material.PropertyChanged -= material_PropertyChanged;
                }
            }
            if (e.NewItems != null)
            {
                foreach (var material in e.NewItems.Cast<Material>())
                {
                    material.PropertyChanged += material_PropertyChanged;
                }
            }
            BuildTree();
            Update();
        }

        /// <summary>
        /// Any non-selection property change rebuilds the tree, since a material's Name sets its
        /// header and IsWaste decides its group.
        /// </summary>
        private void material_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (ISelectablePropertyNames.Contains(e.PropertyName))
            {
                return;
            }
            BuildTree();
            Update();
        }

        /// <summary>
        /// Only values need refreshing here, not the tree, because leaves filter the shared cycle
        /// collection themselves.
        /// </summary>
        private void LoadCycles_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (var loadCycle in e.OldItems.Cast<TruckLoadCycle>())
                {
                    loadCycle.PropertyChanged -= loadCycle_PropertyChanged;
                }
            }
            if (e.NewItems != null)
            {
                foreach (var loadCycle in e.NewItems.Cast<TruckLoadCycle>())
                {
                    loadCycle.PropertyChanged += loadCycle_PropertyChanged;
                }
            }
            Update();
        }

        private void loadCycle_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (ISelectablePropertyNames.Contains(e.PropertyName))
            {
                return;
            }
            Update();
        }

        protected override void OnUnitShowRelatedDataChanged(object sender, UnitChangedEventArgs e)
        {
            Update();
        }

        /// <summary>
        /// Order matters: handlers are attached and the counter is held before the first build and
        /// update are queued.
        /// </summary>
        public override void ViewLoaded()
        {
            base.ViewLoaded();

            RegisterEventHandlers();

            ServerRoot.Instance.LoadCycleReferenceCounter.Increment(this);

            BuildTree();
            Update();
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();

            UnregisterEventHandlers();

            ServerRoot.Instance.LoadCycleReferenceCounter.Decrement(this);
        }

        /// <summary>
        /// Raises PropertyChanged only for a different instance. DoBuildTree always creates a new
        /// root, so every rebuild notifies bindings.
        /// </summary>
        public LoadCycleHistoryStatsTreeNode RootNode
        {
            get { return _rootNode; }
            set
            {
                if (!ReferenceEquals(_rootNode, value))
                {
                    _rootNode = value;
                    RaisePropertyChanged(() => RootNode);
                }
            }
        }
    }
}
