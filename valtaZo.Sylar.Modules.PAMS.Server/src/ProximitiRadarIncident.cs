/*
 * Extends Event with a distance and a radar id, each raising PropertyChanged only on change.
 * CopyTo copies the base Event fields first, then these two only when the target is also a
 * ProximitiRadarIncident; any other target gets just the base fields.
 */
using System.ComponentModel;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class ProximitiRadarIncident : Event
    {
        private double? _distance;
        private int _radarId;

        public double? Distance
        {
            get { return _distance; }
            set
            {
                // The lifted != treats two nulls as equal, so setting null again raises nothing.
                if (value != _distance)
                {
                    _distance = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Distance"));
                }
            }
        }

        public int RadarId
        {
            get { return _radarId; }
            set
            {
                if (value != _radarId)
                {
                    _radarId = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("RadarId"));
                }
            }
        }

        public override void CopyTo(object target)
        {
            base.CopyTo(target);

            ProximitiRadarIncident proximitiRadarIncident = target as ProximitiRadarIncident;
            if (proximitiRadarIncident != null)
            {
                proximitiRadarIncident.Distance = this.Distance;
                proximitiRadarIncident.RadarId = this.RadarId;
            }
        }
    }
}
