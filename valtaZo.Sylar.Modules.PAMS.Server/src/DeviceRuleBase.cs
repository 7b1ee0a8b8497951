/*
 * Abstract base for rules that target a device, a device type, or both. Subclasses add their own
 * settings, override CopyTo to copy them, and then chain here. They may also override the two
 * hooks. Each setter calls its hook after storing the new value and before raising
 * PropertyChanged, so listeners see any state the hook updates.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server
{
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    using valtaZo.PAMS.DataAccess;
    using valtaZo.Sylar.Common;
    using System;

    public abstract class DeviceRuleBase : RuleBase
    {
        /// <summary>
        /// Copies the device and device type by direct field assignment, so the target runs neither
        /// its hooks nor any change notifications. Target must be a DeviceRuleBase, or the as-cast
        /// yields null and the first write throws.
        /// </summary>
        public override void CopyTo(object target)
        {
            (target as DeviceRuleBase)._device1 = _device1;
            (target as DeviceRuleBase)._deviceType1 = _deviceType1;
            base.CopyTo(target);
        }
        #region Fields

        private DeviceType _deviceType1;

        private Device _device1;

        #endregion

        #region Public properties

        #region DeviceType1

        /// <summary>
        /// Gets or sets the DeviceType1 property.
        /// </summary>
        [XmlElement(IsNullable = true)]
        public DeviceType DeviceType1
        {
            get { return _deviceType1; }

            // XmlElement(IsNullable = true) makes XML serialization write a null device type as an
            // element marked xsi:nil instead of omitting it; Device1 is treated the same way.
            set
            {
                if (value != _deviceType1)
                {
                    _deviceType1 = value;
                    OnDeviceType1Changed();
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("DeviceType1"));
                }
            }
        }

        #endregion

        #region Device1

        /// <summary>
        /// Gets or sets the Device1 property.
        /// </summary>
        [XmlElement(IsNullable = true)]
        public Device Device1
        {
            get { return _device1; }
            set
            {
                if (value != _device1)
                {
                    _device1 = value;
                    OnDevice1Changed();
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Device1"));
                }
            }
        }

        #endregion

        #endregion Public properties

        #region Private methods
        /// <summary>
        /// Empty by default; SpeedLimitRule overrides both hooks to announce that AppliesToTruck
        /// may have changed.
        /// </summary>
        protected virtual void OnDevice1Changed()
        {
        }

        protected virtual void OnDeviceType1Changed()
        {
        }

        #endregion
    }
}
