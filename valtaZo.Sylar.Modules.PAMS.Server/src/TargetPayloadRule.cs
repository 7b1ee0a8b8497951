/*
 * Sets target payloads for the base rule's device or device type, optionally for one material. It
 * holds one target in tons and one in bcm, each null when not given. Setters notify only on a real
 * change. CopyTo copies the material and both targets through them before chaining to
 * DeviceRuleBase for the device fields. The two targets are held separately, and nothing here
 * converts one into the other.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server
{
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    using valtaZo.PAMS.DataAccess;
    using valtaZo.Sylar.Common;
    using System;

    public class TargetPayloadRule : DeviceRuleBase
    {
        #region Fields

        private Material _material;
        private double? _targetPayloadBcm;

        private double? _targetPayloadTons;

        #endregion

        /// <summary>
        /// Target must be a TargetPayloadRule; tons is set before bcm, and each assignment notifies
        /// on the target if the value differs.
        /// </summary>
        public override void CopyTo(object target)
        {
            (target as TargetPayloadRule).Material = _material;
            (target as TargetPayloadRule).TargetPayloadTons = _targetPayloadTons;
            (target as TargetPayloadRule).TargetPayloadBcm = _targetPayloadBcm;
            base.CopyTo(target);
        }

        #region Public properties

        #region Material

        /// <summary>
        /// Gets or sets the Material property.
        /// </summary>
        [XmlElement(IsNullable = true)]
        public Material Material
        {
            get { return _material; }
            set
            {
                // A null material is written as an xsi:nil element because of
                // XmlElement(IsNullable = true).
                if (value != _material)
                {
                    _material = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Material"));
                }
            }
        }

        #endregion

        #region TargetPayloadTons

        /// <summary>
        /// Gets or sets the TargetPayloadTons property.
        /// </summary>
        public double? TargetPayloadTons
        {
            get { return _targetPayloadTons; }

            set
            {
                // Lifted comparison: null to 0.0 notifies, since null and zero are distinct values
                // here.
                if (value != _targetPayloadTons)
                {
                    _targetPayloadTons = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("TargetPayloadTons"));
                }
            }
        }

        #endregion

        #region TargetPayloadBcm

        /// <summary>
        /// Gets or sets the TargetPayloadBcm property.
        /// </summary>
        public double? TargetPayloadBcm
        {
            get { return _targetPayloadBcm; }

            set
            {
                if (value != _targetPayloadBcm)
                {
                    _targetPayloadBcm = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("TargetPayloadBcm"));
                }
            }
        }

        #endregion

        #endregion Public properties

        #region Private methods

        #endregion
    }
}
