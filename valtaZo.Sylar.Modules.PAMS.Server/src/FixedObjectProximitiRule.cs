/*
 * Links the base rule's device or device type to one FixedObject with two optional distances, one
 * for warning and one for alarm. Setters store and notify only when the value differs, where null
 * counts as its own value. CopyTo sets the target through those setters, so a notification fires
 * for each value that changes, and then chains to DeviceRuleBase for the device fields.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server
{
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    using valtaZo.PAMS.DataAccess;
    using valtaZo.Sylar.Common;
    using System;

    public class FixedObjectProximitiRule : DeviceRuleBase
    {
        #region Fields

        private FixedObject _fixedObject;

        private double? _warningDistance;

        private double? _alarmDistance;
        #endregion

        /// <summary>
        /// Target must be a FixedObjectProximitiRule. The fixed object is assigned by reference, so
        /// both rules then point at the same FixedObject instance, and edits to it through one rule
        /// show in the other.
        /// </summary>
        public override void CopyTo(object target)
        {
            (target as FixedObjectProximitiRule).FixedObject = _fixedObject;
            (target as FixedObjectProximitiRule).WarningDistance = _warningDistance;
            (target as FixedObjectProximitiRule).AlarmDistance = _alarmDistance;
            base.CopyTo(target);
        }

        #region Public properties

        #region FixedObject

        /// <summary>
        /// Gets or sets the FixedObject property.
        /// </summary>
        [XmlElement(IsNullable = true)]
        public FixedObject FixedObject
        {
            get { return _fixedObject; }
            set
            {
                if (value != _fixedObject)
                {
                    _fixedObject = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("FixedObject"));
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
                if (value != _warningDistance)
                {
                    _warningDistance = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("WarningDistance"));
                }
            }
        }

        #endregion

        #region AlarmDistance

        /// <summary>
        /// Gets or sets the AlarmDistance property.
        /// </summary>
        public double? AlarmDistance
        {
            get { return _alarmDistance; }

            set
            {
                // Lifted comparison on double?: null to 5.0 notifies, 5.0 to 5.0 does not, and
                // null to null does not.
                if (value != _alarmDistance)
                {
                    _alarmDistance = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("AlarmDistance"));
                }
            }
        }

        #endregion

        #endregion Public properties
    }
}
