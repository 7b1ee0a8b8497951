/*
 * Binds the base rule's device or device type to one geofence. CopyTo sets the target's Geofence
 * through its setter, notifying if it differs, then chains to DeviceRuleBase.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server
{
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    using valtaZo.PAMS.DataAccess;
    using valtaZo.Sylar.Common;
    using System;

    public class TimeInGeofenceRule : DeviceRuleBase
    {
        #region Fields

        private Geofence _geofence;
        #endregion

        /// <summary>
        /// Target must be a TimeInGeofenceRule, otherwise the as-cast yields null and the
        /// assignment throws.
        /// </summary>
        public override void CopyTo(object target)
        {
            (target as TimeInGeofenceRule).Geofence = _geofence;
            base.CopyTo(target); 
        }

        #region Public properties

        #region Geofence

        /// <summary>
        /// Gets or sets the Geofence property.
        /// </summary>
        [XmlElement(IsNullable = true)]
        public Geofence Geofence
        {
            get { return _geofence; }
            set
            {
                if (value != _geofence)
                {
                    _geofence = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Geofence"));
                }
            }
        }

        #endregion

        #endregion Public properties
    }
}
