/*
 * Ties a delay code to the device or device type held by DeviceRuleBase. The setter raises a
 * change notification only when the new reference differs, and CopyTo writes the delay code
 * straight onto the target before chaining to the base copy.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server
{
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    using valtaZo.PAMS.DataAccess;
    using valtaZo.Sylar.Common;
    using System;

    public class DelayCodeMapRule : DeviceRuleBase
    {
        #region Fields

        private DelayCode _delayCode;
        #endregion

        /// <summary>
        /// Target must be a DelayCodeMapRule; for any other type the as-cast yields null and the
        /// assignment throws NullReferenceException.
        /// </summary>
        public override void CopyTo(object target)
        {
            (target as DelayCodeMapRule)._delayCode = _delayCode;
            base.CopyTo(target); 
        }

        #region Public properties

        #region DelayCode

        /// <summary>
        /// Gets or sets the DelayCode property.
        /// </summary>
        [XmlIgnore]
        public DelayCode DelayCode
        {
            get { return _delayCode; }
            // The property is marked XmlIgnore, so XML serialization leaves the delay code out.
            set
            {
                if (value != _delayCode)
                {
                    _delayCode = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("DelayCode"));
                }
            }
        }

        #endregion

        #endregion Public properties
    }
}
