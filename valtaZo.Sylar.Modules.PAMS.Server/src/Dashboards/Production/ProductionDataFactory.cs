/*
 * Creates and caches one ProductionRates per device so all views of a loader share the same rates.
 * Each is built with a TimelineState covering the window taken from the time span service, or a
 * 12-hour window from today's UTC midnight when none is set. Load cycle adds and removes make
 * every cached device recompute, and other load cycle actions clear the rates. A time span change
 * drops the whole cache and re-reads the window, so later requests build fresh rates for the new
 * span.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using System;
namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    public class ProductionDataFactory : IProductionDataFactory
    {
        private ServerRoot _serverRoot;
        private Root _root;
        private ITimeSpanService _timeSpanService;
        private DateTime _utcStartTime;
        private DateTime _utcEndTime;

        /// <summary>
        /// Keyed by device Id, so any view model asking for the same device gets the same object.
        /// </summary>
        private readonly IndexedObservableCollection<ProductionRates, long> _allProductionRates = new IndexedObservableCollection<ProductionRates, long>(p => p.Device.Id);

        public ProductionDataFactory(ServerRoot serverRoot, Root root, ITimeSpanService timeSpanService)
        {
            _serverRoot = serverRoot;
            _root = root;
            _timeSpanService = timeSpanService;
            _timeSpanService.Changed += TimeSpanService_Changed;
            _serverRoot.LoadCycleEntitiesChanged += ServerRoot_LoadCycleEntitiesChanged;
            SetTimeSpan();
        }

        private void ServerRoot_LoadCycleEntitiesChanged(object sender, EntitiesChangedEventArgs<TruckLoadCycle> e)
        {
            // Add and Remove make every cached device recompute its rates; any other action, such
            // as Clear, empties the rates of every device that has any.
            if (e.Action == EntitiesChangedAction.Update || e.Action == EntitiesChangedAction.Remove)
            {
                foreach (var prodRate in _allProductionRates)
                {
                    if(prodRate != null)
                        prodRate.UpdateProdRates();
                }
            }
            else
            {
                foreach (var prodRate in _allProductionRates)
                {
                    if (prodRate.ProdRates.Count > 0)
                        prodRate.ClearProdRates();
                }
            }
        }

        private void SetTimeSpan()
        {
            var utcStartTime = _timeSpanService.TryGetUtcStartTime();
            var utcEndTime = _timeSpanService.TryGetUtcEndTime();
            // With no span set the window is today's UTC midnight plus 12 hours, so at 15:30 UTC
            // it runs from 00:00 to 12:00 UTC. A start with no end also gets start plus 12 hours.
            _utcStartTime = utcStartTime.HasValue ? utcStartTime.Value : DateTime.UtcNow.Date;
            _utcEndTime = utcEndTime.HasValue ? utcEndTime.Value : _utcStartTime.AddHours(12);
        }

        private void TimeSpanService_Changed(object sender, TimeSpanChangedArgs e)
        {
            // The cache is emptied before the new span is read, so later requests build rates on
            // the new window instead of reusing ones built on the old.
            ClearData();
            SetTimeSpan();
        }

        public void ClearData()
        {
            foreach (var prodRate in _allProductionRates)
            {
                if (prodRate.ProdRates.Count > 0)
                    prodRate.ClearProdRates();
            }
            _allProductionRates.Clear();
        }

        public ProductionRates GetProductionRatesOrAddNew(Device device)
        {
            if (device == null)
                return null;

            ProductionRates productionRates;
            if (!_allProductionRates.TryGetItem(device.Id, out productionRates))
            {
                // A new entry gets the device and its own TimelineState over the window current at
                // the time it is created.
                productionRates = new ProductionRates(_serverRoot, _root);
                productionRates.SetDevice(device);

                TimelineState timelineState = new TimelineState();
                timelineState.Set(_utcStartTime, _utcEndTime);
                productionRates.SetTimelineState(timelineState);

                _allProductionRates.Add(productionRates);
            }
            return productionRates;
        }

        /// <summary>
        /// Not cached, and given no device or timeline.
        /// </summary>
        public ProductionRates GetDefaultProductionRates()
        {
            return new ProductionRates(_serverRoot, _root);
        }
    }
}
