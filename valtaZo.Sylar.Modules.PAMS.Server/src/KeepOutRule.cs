/*
 * Defines a device rule holding a geofence and optional warning and alarm distances, each exposed
 * through a property that raises PropertyChanged only when its value actually changes. CopyTo
 * pushes these three values into another rule through its setters, so the target raises its own
 * change notifications, and then lets the base class copy its shared state.
 */
using System.ComponentModel;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class KeepOutRule : DeviceRuleBase
    {
        private Geofence _geofence;
        private double? _warningDistance;
        private double? _alertDistance;

        /// <summary>
        /// The target must be a KeepOutRule; otherwise the as cast yields null and the first
        /// assignment throws NullReferenceException.
        /// </summary>
        public override void CopyTo(object target)
        {
            (target as KeepOutRule).Geofence = _geofence;
            (target as KeepOutRule).WarningDistance = _warningDistance;
            (target as KeepOutRule).AlarmDistance = _alertDistance;
            base.CopyTo(target);
        }

        public Geofence Geofence 
        { 
            get => _geofence; 
            set
            {
                if(value != _geofence)
                {
                    _geofence = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Geofence)));
                }
            }
        }

        public double? WarningDistance
        {
            get => _warningDistance;
            set
            {
                if(value != _warningDistance)
                {
                    _warningDistance = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(WarningDistance)));
                }
            }
        }

        public double ? AlarmDistance 
        {             
           get => _alertDistance;
           set
            {
                if(value != _alertDistance)
                {
                    _alertDistance = value;
                      OnPropertyChanged(new PropertyChangedEventArgs(nameof(AlarmDistance)));
                }                
            }                
        }
    }
}
