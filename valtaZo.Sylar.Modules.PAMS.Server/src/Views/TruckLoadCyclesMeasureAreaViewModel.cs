/*
 * Sums the truck load cycles whose load or dump position lies inside an area published through the
 * event aggregator, and exposes the totals as change-notifying properties for a view. ViewLoaded
 * subscribes to the area event and to the server root's load-cycle reference counter, and
 * ViewUnloaded removes both. The totals therefore only refresh between those two calls. Each area
 * event recomputes every total from scratch over the server root's truck load cycles, while
 * IsDataReferenced separately tracks whether that counter is above zero.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    using System;
    using System.Linq;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.ViewModel;
    using valtaZo.Sylar.Infrastructure;

    public class TruckLoadCyclesMeasureAreaViewModel : NotificationObject
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly ReferenceCounter _referenceCounter;
        private readonly Root _root;
        private readonly ServerRoot _serverRoot;
        private bool _isDataReferenced;
        private int _numberOfLoadsLoaded;
        private int _numberOfProductLoaded;
        private int _numberOfWasteLoaded;
        private int _numberOfLoadsDumped;
        private int _numberOfProductDumped;
        private int _numberOfWasteDumped;
        private double _tonsProductLoaded;
        private double _tonsProductDumped;
        private double _bcmWasteLoaded;
        private double _bcmWasteDumped;


        public TruckLoadCyclesMeasureAreaViewModel(IEventAggregator eventAggregator, Root root, ServerRoot serverRoot)
        {
            _eventAggregator = eventAggregator;
            _referenceCounter = serverRoot.LoadCycleReferenceCounter;
            _root = root;
            _serverRoot = serverRoot;
        }


        public void ViewLoaded()
        {
            RegisterEventHandlers();
            // The counter may already be above zero before the handler is attached, so the flag is
            // read once here and later changes arrive through CountChanged. ViewUnloaded leaves
            // the flag at its last value.
            IsDataReferenced = _referenceCounter.Count > 0;
        }


        public void ViewUnloaded()
        {
            UnregisterEventHandlers();
        }


        private void RegisterEventHandlers()
        {
            _referenceCounter.CountChanged += _referenceCounter_CountChanged;
            // Every published area triggers a full recount in HandleAreaEvent. The subscription is
            // removed only in UnregisterEventHandlers, so ViewLoaded and ViewUnloaded are meant to
            // come in pairs.
            _eventAggregator.GetEvent<AreaEvent>().Subscribe(HandleAreaEvent);
        }


        private void UnregisterEventHandlers()
        {
            _referenceCounter.CountChanged -= _referenceCounter_CountChanged;
            _eventAggregator.GetEvent<AreaEvent>().Unsubscribe(HandleAreaEvent);
        }


        private void _referenceCounter_CountChanged(object sender, EventArgs e)
        {
            IsDataReferenced = _referenceCounter.Count > 0;
        }


        /// <summary>
        /// Makes two independent passes over the same cycles. A cycle counts as loaded when its
        /// load position falls in e.Area and as dumped when its dump position does, so a cycle with
        /// both ends inside the area adds to both sets of totals. Both passes skip cycles whose
        /// unit is missing or has ShowRelatedData off, cycles later than the root's maximum display
        /// time, and positions with no location in the map's spatial reference.
        /// </summary>
        private void HandleAreaEvent(AreaEventArgs e)
        {
            // Totals build up in locals and are copied to the properties only at the end. Each
            // property therefore raises at most one change notification per area event instead of
            // one per cycle.
            int numberOfLoadsLoaded = 0;
            int numberOfProductLoaded = 0;
            int numberOfWasteLoaded = 0;
            int numberOfLoadsDumped = 0;
            int numberOfProductDumped = 0;
            int numberOfWasteDumped = 0;
            double tonsProductLoaded = 0;
            double tonsProductDumped = 0;
            double bcmWasteLoaded = 0;
            double bcmWasteDumped = 0;

            // Loads:
            foreach (TruckLoadCycle ent in _serverRoot.TruckLoadCycles.Where(ent =>
                ent.Device.Unit != null &&
                ent.Device.Unit.ShowRelatedData &&
                ent.UtcLoad <= _root.MaximumUtcDisplayTime &&
                ent.LoadPosition != null &&
                ent.LoadPosition.HasLocation(e.Map.Srs) &&
                e.Area.Contains(ent.LoadPosition.GetLocation(e.Map.Srs))))
            {
                // Counted before the material check, so a cycle with no material raises this total
                // but neither the product nor the waste count. NumberOfLoadsLoaded can thus exceed
                // the sum of the other two.
                numberOfLoadsLoaded++;

                if (ent.Material != null)
                {
                    if (ent.Material.IsWaste)
                    {
                        numberOfWasteLoaded++;

                        // Waste with a zero or negative density is still counted but adds no
                        // volume, which also keeps the division below from dividing by zero.
                        if (ent.Material.Density > 0)
                        {
                            // Tonnage is divided by density: for example, 30 tonnage at density 2
                            // adds 15 to the volume. A missing tonnage adds 0.
                            bcmWasteLoaded += (ent.Tonnage.GetValueOrDefault() / ent.Material.Density);
                        }
                    }
                    else
                    {
                        numberOfProductLoaded++;
                        // Product is summed as tonnage. A missing tonnage adds 0, but the cycle is
                        // still counted.
                        tonsProductLoaded += ent.Tonnage.GetValueOrDefault();
                    }
                }
            }


            // Dumps:
            foreach (TruckLoadCycle ent in _serverRoot.TruckLoadCycles.Where(ent =>
                ent.Device.Unit != null &&
                ent.Device.Unit.ShowRelatedData &&
                ent.UtcEnd <= _root.MaximumUtcDisplayTime &&
                ent.DumpPosition != null &&
                ent.DumpPosition.HasLocation(e.Map.Srs) &&
                e.Area.Contains(ent.DumpPosition.GetLocation(e.Map.Srs))))
            {
                // Follows the same rules as the load pass, but is keyed on UtcEnd and the dump
                // position instead of UtcLoad and the load position.
                numberOfLoadsDumped++;

                if (ent.Material != null)
                {
                    if (ent.Material.IsWaste)
                    {
                        numberOfWasteDumped++;

                        if (ent.Material.Density > 0)
                        {
                            bcmWasteDumped += (ent.Tonnage.GetValueOrDefault() / ent.Material.Density);
                        }
                    }
                    else
                    {
                        numberOfProductDumped++;
                        tonsProductDumped += ent.Tonnage.GetValueOrDefault();
                    }
                }
            }

            // Assigned even when zero, so an area with no matching cycles clears the totals left
            // by an earlier area.
            NumberOfLoadsLoaded = numberOfLoadsLoaded;
            NumberOfProductLoaded = numberOfProductLoaded;
            NumberOfWasteLoaded = numberOfWasteLoaded;
            NumberOfLoadsDumped = numberOfLoadsDumped;
            NumberOfProductDumped = numberOfProductDumped;
            NumberOfWasteDumped = numberOfWasteDumped;
            TonsProductLoaded = tonsProductLoaded;
            TonsProductDumped = tonsProductDumped;
            BcmWasteLoaded = bcmWasteLoaded;
            BcmWasteDumped = bcmWasteDumped;
        }


        /// <summary>
        /// True while the server root's load-cycle reference counter is above zero. It is set in
        /// ViewLoaded and on each CountChanged.
        /// </summary>
        public bool IsDataReferenced
        {
            get
            {
                return _isDataReferenced;
            }
            set
            {
                // Like every setter here, it raises PropertyChanged only when the value actually
                // differs. Recomputing an unchanged total therefore notifies no bindings.
                if (value != _isDataReferenced)
                {
                    _isDataReferenced = value;
                    RaisePropertyChanged(() => IsDataReferenced);
                }
            }
        }


        public int NumberOfLoadsLoaded
        {
            get
            {
                return _numberOfLoadsLoaded;
            }
            set
            {
                if (value != _numberOfLoadsLoaded)
                {
                    _numberOfLoadsLoaded = value;
                    RaisePropertyChanged(() => NumberOfLoadsLoaded);
                }
            }
        }


        public int NumberOfProductLoaded
        {
            get
            {
                return _numberOfProductLoaded;
            }
            set
            {
                if (value != _numberOfProductLoaded)
                {
                    _numberOfProductLoaded = value;
                    RaisePropertyChanged(() => NumberOfProductLoaded);
                }
            }
        }


        public int NumberOfWasteLoaded
        {
            get
            {
                return _numberOfWasteLoaded;
            }
            set
            {
                if (value != _numberOfWasteLoaded)
                {
                    _numberOfWasteLoaded = value;
                    RaisePropertyChanged(() => NumberOfWasteLoaded);
                }
            }
        }


        public int NumberOfLoadsDumped
        {
            get
            {
                return _numberOfLoadsDumped;
            }
            set
            {
                if (value != _numberOfLoadsDumped)
                {
                    _numberOfLoadsDumped = value;
                    RaisePropertyChanged(() => NumberOfLoadsDumped);
                }
            }
        }


        public int NumberOfProductDumped
        {
            get
            {
                return _numberOfProductDumped;
            }
            set
            {
                if (value != _numberOfProductDumped)
                {
                    _numberOfProductDumped = value;
                    RaisePropertyChanged(() => NumberOfProductDumped);
                }
            }
        }


        public int NumberOfWasteDumped
        {
            get
            {
                return _numberOfWasteDumped;
            }
            set
            {
                if (value != _numberOfWasteDumped)
                {
                    _numberOfWasteDumped = value;
                    RaisePropertyChanged(() => NumberOfWasteDumped);
                }
            }
        }


        public double TonsProductLoaded
        {
            get { return _tonsProductLoaded; }
            set
            {
                if (value != _tonsProductLoaded)
                {
                    _tonsProductLoaded = value;
                    RaisePropertyChanged(() => TonsProductLoaded);
                }
            }
        }


        public double TonsProductDumped
        {
            get { return _tonsProductDumped; }
            set
            {
                if (value != _tonsProductDumped)
                {
                    _tonsProductDumped = value;
                    RaisePropertyChanged(() => TonsProductDumped);
                }
            }
        }


        public double BcmWasteLoaded
        {
            get { return _bcmWasteLoaded; }
            set
            {
                if (value != _bcmWasteLoaded)
                {
                    _bcmWasteLoaded = value;
                    RaisePropertyChanged(() => BcmWasteLoaded);
                }
            }
        }


        public double BcmWasteDumped
        {
            get { return _bcmWasteDumped; }
            set
            {
                if (value != _bcmWasteDumped)
                {
                    _bcmWasteDumped = value;
                    RaisePropertyChanged(() => BcmWasteDumped);
                }
            }
        }
    }
}
