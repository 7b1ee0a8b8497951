/*
 * Holds the target speed of a position speed map overlay, 40 by default, raising a change
 * notification only when a different value is set.
 */
using System.ComponentModel;
using valtaZo.Sylar.Common;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class PositionSpeedMapOverlaySettings : MapOverlaySettingsBase
    {
        private double _targetSpeed = 40;
        public double TargetSpeed
        {
            get { return _targetSpeed; }
            set
            {
                if (value != _targetSpeed)
                {
                    _targetSpeed = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(TargetSpeed)));
                }
            }
        }
    }
}
