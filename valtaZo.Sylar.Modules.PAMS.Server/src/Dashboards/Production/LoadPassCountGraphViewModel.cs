/*
 * Keeps one graph item per loader load cycle of the view's device, keyed by cycle Id, and two
 * green markers at the timeline's start and end. ViewLoaded registers with the server's load cycle
 * reference counter, resets the Y range to 0..5, seeds the items from Data.LoaderGenLoadCycles,
 * places the markers and subscribes to LoaderLoadCycleEntitiesChanged. Update and Remove events
 * are filtered to the same device, while Clear empties everything. ViewUnloaded deregisters,
 * clears and unsubscribes. Refresh rebuilds items and markers from the current data.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using valtaZo.Sylar.Common;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System.Windows.Media;
using valtaZo.Sylar.Infrastructure;


namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
 
    public class LoadPassCountGraphViewModel : ProductionDashboardChartViewModelBase
    {
        private readonly ServerRoot _serverRoot;

        public LoadPassCountGraphViewModel(ServerRoot serverRoot, IEventAggregator eventAggregator) : base(serverRoot, eventAggregator)
        {
            _serverRoot = serverRoot;
        }

        
        /// <summary>
        /// The key selector reads the wrapped cycle's Id, so ContainsKey and TryRemove work with
        /// LoaderLoadCycle.Id values.
        /// </summary>
        readonly IndexedObservableCollection<LoaderLoadCycleGraphDataViewModel, long> _loadCycles = new IndexedObservableCollection<LoaderLoadCycleGraphDataViewModel, long>(l => l.LoadCycle.Id);
        private ObservableCollection<ChartMarkerViewModel> _greenMarkers =new ObservableCollection<ChartMarkerViewModel>();

        public IndexedObservableCollection<LoaderLoadCycleGraphDataViewModel,long> LoadCycles => _loadCycles;

        public ObservableCollection<ChartMarkerViewModel> GreenMarkers => _greenMarkers;

        /// <summary>
        /// The collection does not raise this property itself, so every method that changes the
        /// items raises it by name.
        /// </summary>
        public bool HasLoaderLoadCycles
        {
            get { return (_loadCycles.Count > 0); }
        }

        public void ViewLoaded(Device device, ObservableObject<object> timelineStateContext)
        {
            //Do all base stuff first in case the device changes.
            base.ViewLoaded(device, timelineStateContext);

            // Paired with Decrement in ViewUnloaded; each load must be matched by one unload.
            _serverRoot.LoadCycleReferenceCounter.Increment(this);
            // The range is reset before seeding, so the maximum is set from 5 upward by the cycles
            // that follow.
            SetMinMaxValue(0, 5);
            //Load Pass Count
            UpdateLoadCycles(Data.LoaderGenLoadCycles.Values);
            CreateMarkers();

            // Subscribing after the seed means only later changes arrive through the event.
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
        /// The three actions are checked separately; any other action is ignored, and Clear ignores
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

        private void UpdateLoadCycles(System.Collections.Generic.IEnumerable<LoaderLoadCycle> loadCycles)
        {
            foreach (LoaderLoadCycle lc in loadCycles)
            {
                // A cycle already present keeps its existing graph item; an update never replaces
                // it.
                if ( ! _loadCycles.ContainsKey(lc.Id))
                {
                    var vm = new LoaderLoadCycleGraphDataViewModel(lc);
                    _loadCycles.Add(vm);
                }
                // Runs for every cycle, even those already present; a null pass count counts as 0,
                // so a cycle with 7 passes asks for a maximum of 9, while the minimum stays as it
                // is.
                SetMinMaxValue(MinValue, lc.LoaderPasses.GetValueOrDefault() + 2);
              
            }

            HasData = LoadCycles.Count > 0;
            RaisePropertyChanged(nameof(HasLoaderLoadCycles));
        }
        

        private void RemoveLoadCycles(System.Collections.Generic.IEnumerable<LoaderLoadCycle> loadCycles)
        {
            foreach (LoaderLoadCycle lc in loadCycles)
            {
                // TryRemove skips Ids that were never added.
                _loadCycles.TryRemove(lc.Id);
            }

            HasData = LoadCycles.Count > 0;
            RaisePropertyChanged(nameof(HasLoaderLoadCycles));
        }

        /// <summary>
        /// Also restores the 0..5 range, so HasData always becomes false here.
        /// </summary>
        private void ClearLoadCycles()
        {
            _loadCycles.Clear();
            SetMinMaxValue(0, 5);
            HasData = LoadCycles.Count > 0;
            RaisePropertyChanged(nameof(HasLoaderLoadCycles));
        }

        /// <summary>
        /// Clearing first drops cycles no longer in Data, the re-seed rebuilds the range from 0..5,
        /// and the markers move to the current timeline bounds before base.Refresh runs.
        /// </summary>
        protected override void Refresh()
        {
            ClearLoadCycles();
            UpdateLoadCycles(Data.LoaderGenLoadCycles.Values);
            CreateMarkers();
            base.Refresh();
        }
        /// <summary>
        /// Both markers sit at value 0, one at the timeline start and one at the end.
        /// </summary>
        private void CreateMarkers()
        {
            _greenMarkers.Clear();
            _greenMarkers.Add(new ChartMarkerViewModel { UtcTime = TimelineState.UtcStartTime, Value = 0, Color = Brushes.Green.Color });
            _greenMarkers.Add(new ChartMarkerViewModel { UtcTime = TimelineState.UtcEndTime, Value = 0, Color = Brushes.Green.Color });
        }
    }
}
