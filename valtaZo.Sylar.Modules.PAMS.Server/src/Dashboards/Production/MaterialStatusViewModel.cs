/*
 * Tracks the truck load cycles for one material and sums their tonnage and volume for the
 * production dashboard. Cycles are added and removed one at a time, duplicates are ignored, and
 * each change raises notifications for both totals. The totals are recalculated on every read, not
 * stored.
 */
using System;
using System.Windows.Media;
using Microsoft.Practices.Prism.ViewModel;
using System.Linq;
using System.Collections.Generic;


namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    public class MaterialStatusViewModel : NotificationObject
    {
        private Material _material;
        private double _totalTonnage;
        private double _totalVolume;
        private Color _color;
        /// <summary>
        /// The totals are based only on this list.
        /// </summary>
        private IList<TruckLoadCycle> _loadCycles = new List<TruckLoadCycle>();


        public MaterialStatusViewModel(Material material)
        {
            _material = material;
            _totalTonnage = 0;
            _totalVolume = 0;
        }


        public Material Material
        {
            get { return _material; }
            set
            {
                // Only replaces a non-null material with one of a different Id; if the material
                // was null at construction, this setter never changes it.
                if (_material != null && value.Id != _material.Id)
                {
                    _material = value;
                }
            }
        }

        public double TotalTonnage
        {
            get
            {
                if (_loadCycles.Count > 0)
                {
                    // Missing tonnages count as 0.
                    return _loadCycles.Sum(lc => lc.Tonnage.GetValueOrDefault());
                }
                return 0;
            }
            set { _totalTonnage = value; }
        }

        public double TotalVolume
        {
            get
            {
                if (_loadCycles.Count > 0)
                {
                    return _loadCycles.Sum(
                        lc =>
                        {
                            // Volume is tonnage divided by density, so 30 tonnes at density 1.5
                            // gives 20. A cycle with no material adds 0.
                            if (lc.Material != null)
                                return lc.Tonnage.GetValueOrDefault() / lc.Material.Density;
                            return 0;

                        }
                        );
                }

                return 0;
            }
            set { _totalVolume = value; }
        }

        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public void AddLoadCycle(TruckLoadCycle loadCycle)
        {
            // Membership is tested with Contains, so adding the same cycle twice does not double
            // the totals.
            if (!_loadCycles.Contains(loadCycle))
            {
                _loadCycles.Add(loadCycle);
                RaisePropertyChanged("TotalTonnage");
                RaisePropertyChanged("TotalVolume");
            }
        }

        public void RemoveLoadCycle(TruckLoadCycle loadCycle)
        {
            if (_loadCycles.Contains(loadCycle))
            {
                _loadCycles.Remove(loadCycle);
                RaisePropertyChanged("TotalTonnage");
                RaisePropertyChanged("TotalVolume");
            }
        }
    }
}
