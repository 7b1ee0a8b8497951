/*
 * Each public property wraps a private field whose initializer supplies the default. Its setter
 * writes the field and raises PropertyChanged only when the new value differs from the stored one,
 * so listeners such as WPF bindings see one notification per real change. XmlSerializer builds
 * instances through the implicit parameterless constructor and then assigns only the public
 * read-write properties. The field initializers are therefore the values that any element missing
 * from stored XML keeps.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    /// <summary>
    /// XmlType makes XML serialization use the name PamsServerControllerSettings for this type
    /// instead of the class name, so that string is the name stored settings must carry.
    /// </summary>
    [Serializable]
    [SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable"), XmlType("PamsServerControllerSettings")]
    public class PamsServerSiteSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// Until they are set, the defaults point at http on port 204 with an empty address.
        /// </summary>
        private string _protocol = "http";
        private string _serverUrl = string.Empty;
        /// <summary>
        /// Because the default is 204, assigning Port = 204 on a fresh instance raises no event,
        /// since the setter sees no change.
        /// </summary>
        private int _port = 204;
        private string _sitePrefix = string.Empty;
        private bool _usePushDataInterface = false;
        private int _pushDataInterfacePort = 8080;
        private float _engineTempThreshold = 100;
        private float _brakeTempThreshold = 100;
        private float _oilPressLowThreshold = 125;
        private float _oilPressHighThreshold = 220;
        private float _boostPressThreshold = 220;

        public string Protocol
        {
            get => _protocol;
            set
            {
                // The string comparison is by value, so null and the empty string count as
                // different, and switching between them raises the event.
                if (value != _protocol)
                {
                    _protocol = value;
                    // The literal must match the property name exactly, or bindings watching
                    // Protocol never refresh; the same holds for every setter below.
                    OnPropertyChanged(new PropertyChangedEventArgs("Protocol"));
                }
            }
        }

        public string ServerUrl
        {
            get => _serverUrl;
            set
            {
                if (value != _serverUrl)
                {
                    _serverUrl = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("ServerUrl"));
                }
            }
        }

        public int Port
        {
            get => _port; 
            set
            {
                if (value != _port)
                {
                    _port = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Port"));
                }
            }
        }

        public bool UsePushDataInterface
        {
            get => _usePushDataInterface;
            set
            {
                if (value != _usePushDataInterface)
                {
                    _usePushDataInterface = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("UsePushDataInterface"));
                }
            }
        }

        /// <summary>
        /// This value is stored and reported whether or not UsePushDataInterface is true, because
        /// the flag does not gate it.
        /// </summary>
        public int PushDataInterfacePort
        {
            get => _pushDataInterfacePort;
            set
            {
                if (value != _pushDataInterfacePort)
                {
                    _pushDataInterfacePort = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("PushDataInterfacePort"));
                }
            }
        }

        public float EngineTempThreshold
        {
            get => _engineTempThreshold;
            set
            {
                // NaN never equals itself under this float comparison, so assigning NaN raises the
                // event every time, even when NaN is already stored.
                if (value != _engineTempThreshold)
                {
                    _engineTempThreshold = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("EngineTempThreshold"));
                }
            }
        }
        public float BrakeTempThreshold
        {
            get => _brakeTempThreshold;
            set
            {
                if (value != _brakeTempThreshold)
                {
                    _brakeTempThreshold = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("BrakeTempThreshold"));
                }
            }
        }

        public float OilPressLowThreshold
        {
            get => _oilPressLowThreshold;
            set
            {
                if (value != _oilPressLowThreshold)
                {
                    _oilPressLowThreshold = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("OilPressLowThreshold"));
                }
            }
        }

        public float OilPressHighThreshold
        {
            get => _oilPressHighThreshold;
            set
            {
                if (value != _oilPressHighThreshold)
                {
                    _oilPressHighThreshold = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("OilPressHighThreshold"));
                }
            }
        }

        public float BoostPressThreshold
        {
            get => _boostPressThreshold;
            set
            {
                if (value != _boostPressThreshold)
                {
                    _boostPressThreshold = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("BoostPressThreshold"));
                }
            }
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no subscribers the event is null and the call does nothing. Overrides in derived
        /// classes must call this base method to keep listeners notified.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }

        #endregion
    }
}
