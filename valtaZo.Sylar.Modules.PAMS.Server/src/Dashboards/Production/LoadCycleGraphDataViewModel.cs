/*
 * Wraps one truck load cycle, together with a timeline state and a plotting color, and exposes its
 * tonnage, load time, waste flag and fill percentage for display.
 */
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Windows.Media;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    public class LoadCycleGraphDataViewModel : NotificationObject
    {
        private TruckLoadCycle _loadCycle;
        private TimelineState _timelineState;
        private Color _color;

        public LoadCycleGraphDataViewModel(TruckLoadCycle loadCycle, TimelineState timeLineState, Color color)
        {
            _loadCycle = loadCycle;
            _timelineState = timeLineState;
            _color = color;
        }

        public TruckLoadCycle LoadCycle
        {
            get { return _loadCycle; }
        }

        public Double Tonnage
        {
            // A missing cycle or tonnage reads as 0.
            get { return _loadCycle != null && _loadCycle.Tonnage.HasValue ? _loadCycle.Tonnage.Value : 0; }
        }

        public DateTime UtcLoad
        {
            // A missing cycle or load time reads as default(DateTime).
            get { return _loadCycle != null && _loadCycle.UtcLoad.HasValue ? _loadCycle.UtcLoad.Value : default(DateTime); }
        }

        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public bool IsWaste
        {
            // A cycle without a material counts as waste.
            get { return _loadCycle.Material == null ? true : _loadCycle.Material.IsWaste; }
        }

        public double LoadPercentage
        {
            get
            {
                // Gives tonnage as a percent of the cycle's target tons, or of a fixed 300 when no
                // target is set, so 150 tonnage without a target gives 50.
                if(this.LoadCycle.TargetTons != null)
                {
                    return (this.Tonnage * 100) / this.LoadCycle.TargetTons.Value;
                }

                return (this.Tonnage * 100) / 300;
            }
        }
    }
}
