/*
 * Charts the tonnage of each finished load pass for the view's device, flattening the passes of
 * every loader load cycle into one collection keyed by pass Id. Loading registers with the
 * server's load cycle reference counter, sets the Y range to 40..60, seeds from
 * Data.LoaderGenLoadCycles, places green markers at the timeline bounds and subscribes to cycle
 * changes. Update and Remove events are filtered to the same device and applied pass by pass, and
 * Clear empties everything. Each pass seen widens the range to its tonnage plus or minus 10, never
 * below 0. Unloading deregisters, clears and unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using valtaZo.Sylar.Common;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System.Collections.ObjectModel;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{

    public class LoadPassWeightGraphViewModel : ProductionDashboardChartViewModelBase
    {
        private readonly ServerRoot _serverRoot;

        /// <summary>
        /// Keyed by LoadPass.Id, so removals and duplicate checks use pass Ids rather than cycle
        /// Ids.
        /// </summary>
        public IndexedObservableCollection<LoaderLoadPassGraphDataViewModel, long> LoadPasses { get; } = new IndexedObservableCollection<LoaderLoadPassGraphDataViewModel, long>(l => l.LoadPass.Id);

        public ObservableCollection<ChartMarkerViewModel> GreenMarkers { get; } = new ObservableCollection<ChartMarkerViewModel>();
        
        public LoadPassWeightGraphViewModel(ServerRoot serverRoot, IEventAggregator eventAggregator) : base(serverRoot, eventAggregator)
        {
            _serverRoot = serverRoot;
        }

        /// <summary>
        /// True when at least one load pass is held.
        /// </summary>
        public bool HasLoaderLoadCycles
        {
            get => LoadPasses.Count > 0;
        }

        public void ViewLoaded(Device device, ObservableObject<object> timelineStateContext)
        {
            //Do all base stuff first in case the device changes.
            base.ViewLoaded(device, timelineStateContext);
            // Paired with Decrement in ViewUnloaded.
            _serverRoot.LoadCycleReferenceCounter.Increment(this);
            SetMinMaxValue(40, 60);
            //Load Pass Weight
            UpdateLoadCycles(Data.LoaderGenLoadCycles.Values);
            CreateMarkers();
            // Subscribing after the seed leaves later changes to the event handler.
            _serverRoot.LoaderLoadCycleEntitiesChanged += ServerRoot_LoadCycleEntitiesChanged;
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
            _serverRoot.LoadCycleReferenceCounter.Decrement(this);
            ClearLoadCycles();
            _serverRoot.LoaderLoadCycleEntitiesChanged -= ServerRoot_LoadCycleEntitiesChanged;
        }

        /// <summary>
        /// The actions are checked separately; other actions are ignored, and Clear ignores
        /// ChangedItems.
        /// </summary>
        private void ServerRoot_LoadCycleEntitiesChanged(object sender, EntitiesChangedEventArgs<LoaderLoadCycle> e)
        {
            if (e.Action == EntitiesChangedAction.Update)
            {
                UpdateLoadCycles(e.ChangedItems.Where(lc => IsSameDevice(lc.Device)));
            }

            if (e.Action == EntitiesChangedAction.Remove)
            {
                RemoveLoadCycles(e.ChangedItems.Where(lc => IsSameDevice(lc.Device)));
            }

            if (e.Action == EntitiesChangedAction.Clear)
            {
                ClearLoadCycles();
            }
        }

        private void UpdateLoadCycles(IEnumerable<LoaderLoadCycle> loadCycles)
        {
            // A cycle with no passes contributes nothing.
            foreach (LoaderLoadPass lp in loadCycles.SelectMany(lc => lc.LoaderLoadPasses))
            {
                if ( LoadPasses.ContainsKey(lp.Id) == false)
                {
                    // A pass without UtcEnd is skipped, and because ContainsKey is checked again
                    // on every update, it can be added by a later Update once UtcEnd is set.
                    if (lp.UtcEnd != null)
                    {
                        var vm = new LoaderLoadPassGraphDataViewModel(lp);
                        LoadPasses.Add(vm);
                    }
                }
                // The range is widened for every pass, even one that is skipped or already
                // present.
                AdjustMinMaxValue(lp.Tonnage);
            }

            HasData = LoadPasses.Count > 0;
            RaisePropertyChanged(nameof(HasLoaderLoadCycles));
        }

        /// <summary>
        /// The range only ever widens; a null tonnage counts as 0. From 40..60: 72 gives
        /// min(40,62)=40 and max(82,60)=82, so 40..82. A value of 25 gives min(40,15)=15, so
        /// 15..60. A null gives min(40,-10)=-10, which is floored to 0, so 0..60.
        /// </summary>
        private void AdjustMinMaxValue(double? tonnage)
        {
            var min = Math.Max(Math.Min(MinValue, (tonnage.GetValueOrDefault() - 10)), 0);
            var max = Math.Max(tonnage.GetValueOrDefault() + 10, MaxValue);
            SetMinMaxValue(min, max);
        }

        private void RemoveLoadCycles(IEnumerable<LoaderLoadCycle> loadCycles)
        {
            // Removal does not narrow the Y range; only ClearLoadCycles resets it.
            foreach (LoaderLoadPass lp in loadCycles.SelectMany(lc => lc.LoaderLoadPasses))
            {
                if ( LoadPasses.ContainsKey(lp.Id))
                {
                    LoadPasses.Remove(lp.Id);
                }
            }

            HasData = LoadPasses.Count > 0;
            RaisePropertyChanged(nameof(HasLoaderLoadCycles));
        }

        private void ClearLoadCycles()
        {
            LoadPasses.Clear();
            // The range goes back to its 40..60 starting point.
            SetMinMaxValue(40, 60);
            HasData = false;
            RaisePropertyChanged(nameof(HasLoaderLoadCycles));
        }

        protected override void Refresh()
        {
            // Clearing first drops passes no longer in Data and resets the range before the
            // re-seed widens it again.
            ClearLoadCycles();
            UpdateLoadCycles(Data.LoaderGenLoadCycles.Values);
            CreateMarkers();
            base.Refresh();
        }
        private void CreateMarkers()
        {
            GreenMarkers.Clear();
            GreenMarkers.Add(new ChartMarkerViewModel { UtcTime = TimelineState.UtcStartTime, Value = 0, Color = Brushes.Green.Color });
            GreenMarkers.Add(new ChartMarkerViewModel { UtcTime = TimelineState.UtcEndTime, Value = 0, Color = Brushes.Green.Color });
        }
    }
}
