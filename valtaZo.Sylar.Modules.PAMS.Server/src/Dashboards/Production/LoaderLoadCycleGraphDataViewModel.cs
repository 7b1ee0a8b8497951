/*
 * Wraps a loader load cycle for charting. It exposes the cycle's tonnage, end time and pass count,
 * with zero values where data is missing, and computes the average pass tonnage once at
 * construction.
 */
using System;
using System.Linq;
using Microsoft.Practices.Prism.ViewModel;


namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    public class LoaderLoadCycleGraphDataViewModel : NotificationObject
    {
        private LoaderLoadCycle _loadCycle;
        private double _loadPassAverage;

        public LoaderLoadCycleGraphDataViewModel(LoaderLoadCycle loadCycle)
        {
            _loadCycle = loadCycle;
            // Average over nullable tonnages skips nulls and returns null for an empty list, which
            // GetValueOrDefault turns into 0.
            _loadPassAverage = _loadCycle.LoaderLoadPasses.Average(o => o.Tonnage).GetValueOrDefault();
        }

        public LoaderLoadCycle LoadCycle
        {
            get { return _loadCycle; }
        }

        public double Tonnage
        {
            get { return _loadCycle != null && _loadCycle.Tonnage.HasValue ? _loadCycle.Tonnage.Value : 0; }
        }

        public DateTime UtcEnd
        {
            // A missing end time becomes DateTime tick 0.
            get { return _loadCycle != null && _loadCycle.UtcEnd.HasValue ? _loadCycle.UtcEnd.Value : new DateTime(0); }
        }

        public int LoadPassCount
        {
            get { return _loadCycle.LoaderPasses.GetValueOrDefault(); }
        }
    }
}
