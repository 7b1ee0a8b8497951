/*
 * Holds the settings of a device rule about materials: a geofence and a material, each with an
 * invert flag, two flags that stand for all waste or all product in place of one material, and a
 * warning type. Each property raises a change notification only when its value actually changes.
 * The material and the two flags exclude each other: setting either flag to true clears Material,
 * and any change of Material clears both flags through the OnPropertyChanged override. CopyTo
 * copies the raw fields, so the target gets the state without notifications and without that
 * clearing cascade.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server
{
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    using valtaZo.PAMS.DataAccess;
    using valtaZo.Sylar.Common;
    using System;

    public class MaterialMismatchRule : DeviceRuleBase
    {
        #region Fields

        private Geofence _geofence;

        private bool _invertGeofence;

        private Material _material;

        private bool _invertMaterial;

        private bool _allWaste;

        private bool _allProduct;

        private MaterialMismatchWarningType _warningType;
        #endregion

        /// <summary>
        /// Runs the base notification first, then clears both flags; each flag setter raises its
        /// own notification only if that flag was true.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // reset AllWaste and AllProduct flags
            // when material changed
            if (e.PropertyName == "Material")
            {
                AllWaste = false;
                AllProduct = false;
            }
        }

        /// <summary>
        /// Writes fields directly rather than through the setters, so a copied Material does not
        /// reset the copied AllWaste or AllProduct on the target. The target must be a
        /// MaterialMismatchRule, since the as casts give null for any other type.
        /// </summary>
        public override void CopyTo(object target)
        {
            (target as MaterialMismatchRule)._geofence = _geofence;
            (target as MaterialMismatchRule)._invertGeofence = _invertGeofence;
            (target as MaterialMismatchRule)._material = _material;
            (target as MaterialMismatchRule)._invertMaterial = _invertMaterial;
            (target as MaterialMismatchRule)._allWaste = _allWaste;
            (target as MaterialMismatchRule)._allProduct = _allProduct;
            (target as MaterialMismatchRule)._warningType = _warningType;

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

        #region InvertGeofence

        /// <summary>
        /// Gets or sets the InvertGeofence property.
        /// </summary>
        public bool InvertGeofence
        {
            get { return _invertGeofence; }

            set
            {
                if (value != _invertGeofence)
                {
                    _invertGeofence = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("InvertGeofence"));
                }
            }
        }

        #endregion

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
                // Setting null while Material is already null raises nothing, so in that case the
                // flags are left alone.
                if (value != _material)
                {
                    _material = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Material"));
                }
            }
        }

        #endregion

        #region InvertMaterial

        /// <summary>
        /// Gets or sets the InvertMaterial property.
        /// </summary>
        public bool InvertMaterial
        {
            get { return _invertMaterial; }

            set
            {
                if (value != _invertMaterial)
                {
                    _invertMaterial = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("InvertMaterial"));
                }
            }
        }

        #endregion

        #region AllWaste

        /// <summary>
        /// Gets or sets the AllWaste property.
        /// </summary>
        public bool AllWaste
        {
            get { return _allWaste; }

            set
            {
                if (value != _allWaste)
                {
                    // Material is cleared before _allWaste is stored: clearing a non-null Material
                    // fires "Material", which sets AllWaste and AllProduct to false, and only then
                    // is the new true written, so it survives. Example: with Material set and
                    // AllProduct true, AllWaste = true ends with Material null, AllProduct false
                    // and AllWaste true. If Material is already null, no "Material" notification
                    // fires and AllProduct keeps its value.
                    if (value)
                    {
                        // reset material to null
                        Material = null;
                    }

                    // Setting false only stores the flag; Material keeps whatever value it has.
                    _allWaste = value;

                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("AllWaste"));
                }
            }
        }

        #endregion

        #region AllProduct

        /// <summary>
        /// Gets or sets the AllProduct property.
        /// </summary>
        public bool AllProduct
        {
            get { return _allProduct; }
            set
            {
                if (value != _allProduct)
                {
                    // Same order as AllWaste: the material reset clears both flags before the new
                    // AllProduct value is stored, so AllWaste is forced to false only when
                    // Material was non-null beforehand.
                    if (value)
                    {
                        // reset material to null
                        Material = null;
                    }

                    _allProduct = value;

                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("AllProduct"));
                }
            }
        }

        #endregion

        #region WarningType

        /// <summary>
        /// Gets or sets the WarningType property.
        /// </summary>
        public MaterialMismatchWarningType WarningType
        {
            get { return _warningType; }

            set
            {
                if (value != _warningType)
                {
                    _warningType = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("WarningType"));
                }
            }
        }
        #endregion

        #endregion Public properties
    }
}
