/*
 * Pairs the base rule's device or device type with a second device, a geofence and an optional
 * warning distance. Each setter compares against the stored value and does nothing on an equal
 * one. CopyTo assigns through the public setters, so the target raises a change notification for
 * each value that differs. The base copy then handles the device and device type.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    using valtaZo.PAMS.DataAccess;
    using valtaZo.Sylar.Common;

    public class ExclusionRule : DeviceRuleBase
    {
        #region Fields

        private Device _device2;

        private Geofence _geofence;

        private double? _warningDistance;
        #endregion

        /// <summary>
        /// Target must be an ExclusionRule; otherwise each as-cast yields null and the first
        /// assignment throws NullReferenceException.
        /// </summary>
        public override void CopyTo(object target)
        {
            (target as ExclusionRule).Device2 = _device2;
            (target as ExclusionRule).Geofence = _geofence;
            (target as ExclusionRule).WarningDistance = _warningDistance;
            base.CopyTo(target);
        }

        #region Public properties

        #region Device2

        /// <summary>
        /// Gets or sets the Device2 property.
        /// </summary>
        [XmlElement(IsNullable = true)]
        public Device Device2
        {
            get { return _device2; }
            set
            {
                if (value != _device2)
                {
                    _device2 = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Device2"));
                }
            }
        }

        #endregion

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

        #region WarningDistance

        /// <summary>
        /// Gets or sets the WarningDistance property.
        /// </summary>
        public double? WarningDistance
        {
            get { return _warningDistance; }

            set
            {
                // The lifted != on double? treats two nulls as equal, so null to null raises
                // nothing, while null to 25.0 or 25.0 to null notifies.
                if (value != _warningDistance)
                {
                    _warningDistance = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("WarningDistance"));
                }
            }
        }

        #endregion

        #endregion Public properties
    }
}
