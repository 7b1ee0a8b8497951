/*
 * Adds change tracking, an enabled flag and a last-modified UTC time to EntityBase. Every
 * notification raised through OnPropertyChanged with a non-empty name other than IsChanged or
 * IsSelected sets IsChanged to true. Editing any such property, including UtcLastModified and
 * IsEnabled, therefore flags the entity as edited, and ResetChanged clears the flag. Derived
 * classes get this tracking for properties whose setters raise changes through OnPropertyChanged.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server
{
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    using valtaZo.PAMS.DataAccess;
    using valtaZo.Sylar.Common;
    using System;

    public abstract class MasterEntityBase : EntityBase
    {
        #region Fields

        private DateTime _utcLastModified = UtcMinValue;

        private  bool _isEnabled;
        private bool _isChanged;
        #endregion

        /// <summary>
        /// The base notification runs first, so listeners see the original change before the
        /// IsChanged notification that may follow. Setting IsChanged raises its own notification,
        /// which comes back here, and excluding "IsChanged" stops that from looping. A null or
        /// empty name is ignored, so an all-properties notification does not mark the entity as
        /// changed.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (!string.Equals(e.PropertyName, "IsChanged"))
            {
                if (!string.Equals(e.PropertyName, "IsSelected"))
                {
                    if (!string.IsNullOrEmpty(e.PropertyName))
                    {
                        IsChanged = true;
                    }
                }
            }
        }

        protected virtual void OnIsEnabledChanged()
        { }

        /// <summary>
        /// Copies the three fields directly, so the target takes the source's IsChanged state
        /// as-is, without notifications and without the copy itself marking it changed.
        /// </summary>
        public override void CopyTo(object target)
        {
            (target as MasterEntityBase)._utcLastModified = _utcLastModified;
            (target as MasterEntityBase)._isEnabled = _isEnabled;
            (target as MasterEntityBase)._isChanged = _isChanged;
            base.CopyTo(target);
        }

        /// <summary>
        /// The resulting "IsChanged" notification is excluded in OnPropertyChanged, so the flag
        /// stays false after this call.
        /// </summary>
        public void ResetChanged()
        {
            IsChanged = false;
        }

        #region Public properties

        #region UtcLastModified

        /// <summary>
        /// Gets or sets the UtcLastModified property.
        /// </summary>
        [XmlIgnore]
        public DateTime UtcLastModified
        {
            get { return _utcLastModified; }
            set
            {
                // The Kind check comes before the equality test, so a Local or Unspecified value
                // throws ArgumentException even when its ticks equal the stored time.
                if (value.Kind != DateTimeKind.Utc)
                {
                    throw new ArgumentException("DateTime kind must be Utc", "value");
                }

                if (value != _utcLastModified)
                {
                    _utcLastModified = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("UtcLastModified"));
                }
            }
        }
     
        #endregion
     
        #region IsEnabled

        /// <summary>
        /// Gets or sets the IsEnabled property.
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (value != _isEnabled)
                {
                    _isEnabled = value;
                    // The hook runs after the field holds the new value and before the
                    // notification, so an override reads the updated state.
                    OnIsEnabledChanged();
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("IsEnabled"));
                }
            }
        }

        #endregion


        #region IsChanged

        [XmlIgnore]
        public bool IsChanged
        {
            get { return _isChanged;   }
            set
            {
                if (value != _isChanged)
                {
                    _isChanged = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("IsChanged"));
                }
            }
        }
        #endregion



        #endregion Public properties
    }
}
