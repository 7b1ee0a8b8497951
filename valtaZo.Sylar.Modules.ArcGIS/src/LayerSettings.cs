/*
 * Keeps a base map layer's connection and display settings as bindable properties. Each setter
 * stores a new value only when it differs from the current one, then raises PropertyChanged with
 * the property's name through OnPropertyChanged, so bound screens refresh once per real change.
 * The service address starts from the saved application default and opacity starts fully opaque.
 * All other fields start at their type defaults.
 */
using System;
using System.ComponentModel;

namespace valtaZo.Sylar.Modules.ArcGIS
{
    /// <summary>
    /// Lets runtime serialization persist or copy the instance by its fields.
    /// </summary>
    [Serializable]
    public class LayerSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// Read from the application settings whenever an instance is created, so a new instance
        /// gets the currently saved default address.
        /// </summary>
        private string _baseMapLayerServiceUri = Properties.Settings.Default.DefaultBaseMapLayerServiceUri;
        private LayerType _type;
        private string _baseMapLayerId;
        private string _tileMatrixSetId;
        /// <summary>
        /// 1 means fully opaque. The setter does not clamp, so values outside 0 to 1 are stored as
        /// given.
        /// </summary>
        private double _opacity = 1;
        /// <summary>
        /// Starts at the enum's zero value until it is set, as does Type.
        /// </summary>
        private AuthenticationMethod _authenticationMethod;
        private string _user;
        private string _password;
        private string _token;

        #region Properties

        public LayerType Type
        {
            get
            {
                return _type;
            }

            set
            {
                // Skipping equal values stops a two-way binding from re-raising the change it just
                // wrote back.
                if (value != _type)
                {
                    _type = value;
                    // The name passed must match the property exactly; a renamed property with an
                    // unchanged string leaves bound screens stale.
                    OnPropertyChanged(new PropertyChangedEventArgs("Type"));
                }
            }
        }

        public string BaseMapLayerServiceUri
        {
            get
            {
                return _baseMapLayerServiceUri;
            }

            set
            {
                // Strings compare by content, so assigning an equal string, or null over null,
                // raises no event.
                if (value != _baseMapLayerServiceUri)
                {
                    _baseMapLayerServiceUri = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("BaseMapLayerServiceUri"));
                }
            }
        }

        public string BaseMapLayerId
        {
            get
            {
                return _baseMapLayerId;
            }

            set
            {
                if (value != _baseMapLayerId)
                {
                    _baseMapLayerId = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("BaseMapLayerId"));
                }
            }
        }

        public string TileMatrixSetId
        {
            get
            {
                return _tileMatrixSetId;
            }

            set
            {
                if (value != _tileMatrixSetId)
                {
                    _tileMatrixSetId = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("TileMatrixSetId"));
                }
            }
        }

        public double Opacity
        {
            get
            {
                return _opacity;
            }

            set
            {
                // The comparison is exact: setting 1 while at 1 raises nothing, but 0.999 raises.
                // NaN never equals itself, so assigning NaN raises every time.
                if (value != _opacity)
                {
                    _opacity = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Opacity"));
                }
            }
        }

        public AuthenticationMethod AuthenticationMethod
        {
            get
            {
                return _authenticationMethod;
            }

            set
            {
                if (value != _authenticationMethod)
                {
                    _authenticationMethod = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("AuthenticationMethod"));
                }
            }
        }

        public string User
        {
            get
            {
                return _user;
            }

            set
            {
                if (value != _user)
                {
                    _user = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("User"));
                }
            }
        }

        public string Password
        {
            get
            {
                return _password;
            }

            set
            {
                if (value != _password)
                {
                    _password = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Password"));
                }
            }
        }

        public string Token
        {
            get
            {
                return _token;
            }

            set
            {
                if (value != _token)
                {
                    _token = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Token"));
                }
            }
        }
        #endregion

        #region Events
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Derived classes can override this to react to every change. With no subscribers the call
        /// does nothing.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }
        #endregion

    }
}
