/*
 * Extends Event with a distance and a remote device, each raising PropertyChanged only when its
 * value changes. CopyTo runs the base copy first, then copies these two values only when the
 * target is also a ProximitiGpsIncident; any other Event target receives just the base fields.
 */
using System.ComponentModel;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class ProximitiGpsIncident : Event
    {
        private double? _distance;
        private Device _remoteDevice;

        public double? Distance
        {
            get { return _distance; }
            set
            {
                // The lifted != treats two nulls as equal and null against a number as different.
                if (value != _distance)
                {
                    _distance = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Distance"));
                }
            }
        }

        public Device RemoteDevice
        {
            get { return _remoteDevice; }
            set
            {
                if (value != _remoteDevice)
                {
                    _remoteDevice = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("RemoteDevice"));
                }
            }
        }

        public override void CopyTo(object target)
        {
            base.CopyTo(target);

            ProximitiGpsIncident proximitiGpsIncident = target as ProximitiGpsIncident;
            if (proximitiGpsIncident != null)
            {
                proximitiGpsIncident.Distance = this.Distance;
                proximitiGpsIncident.RemoteDevice = this.RemoteDevice;
            }
        }
    }
}
