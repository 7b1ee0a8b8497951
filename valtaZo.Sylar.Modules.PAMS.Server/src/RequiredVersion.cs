/*
 * Describes a required version entry tied to a device type, device, platform and severity, and
 * validates it for data binding through IDataErrorInfo. The indexer checks one property by name,
 * and Error walks the public properties through that same indexer, so both report the same rules.
 * Setters raise PropertyChanged only when the value actually changes. CopyTo moves the four fields
 * onto another instance, then lets the base class copy its own state.
 */
using System.ComponentModel;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class RequiredVersion : ListEntityBase, IDataErrorInfo
    {
        private DeviceType _deviceType;
        private Device _device;
        private string _platform;
        private int _severity;

        /// <summary>
        /// Assigns the target's private fields directly, so the target raises no PropertyChanged
        /// events for these four values; the target must be a RequiredVersion.
        /// </summary>
        public override void CopyTo(object target)
        {
            (target as RequiredVersion)._device = _device;
            (target as RequiredVersion)._deviceType = _deviceType;
            (target as RequiredVersion)._platform = _platform;
            (target as RequiredVersion)._severity = _severity;

            base.CopyTo(target);
        }

        public DeviceType DeviceType
        {
            get
            {
                return _deviceType;
            }
            set
            {
                if (value != _deviceType)
                {
                    _deviceType = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(DeviceType)));
                }
            }    
        }

        public Device Device
        {
            get
            {
                return _device;
            }
            set
            {
                if (value != _device)
                {
                    _device = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Device)));
                }
            }
        }

        public string Platform
        {
            get
            {
                return _platform;
            }
            set
            {
                if(value != _platform)
                {
                    _platform = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Platform)));
                }
            }
        }

        public int Severity
        {
            get
            {
                return _severity;
            }
            set
            {
                if(value != _severity)
                {
                    _severity = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Severity)));
                }
            }
        }

        /// <summary>
        /// Asks the indexer about each public property in reflection order and returns the first
        /// non-empty message, or an empty string when every check passes. Error itself and the
        /// indexer fall through the switch and yield empty, so this lookup does not call itself
        /// again.
        /// </summary>
        public string Error
        {
            get
            {
                foreach (var p in this.GetType().GetProperties())
                {
                    string error = this[p.Name];
                    if (!string.IsNullOrEmpty(error))
                    {
                        return error;
                    }
                }

                return string.Empty;
            }
        }

        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case nameof(Device):
                        // A null device is accepted; only an assigned device whose IsEnabled is
                        // false is an error.
                        if (Device != null && !Device.IsEnabled)
                        {
                            return $"{nameof(Device)} is disabled";
                        }
                        break;
                    case nameof(Name):
                        if (string.IsNullOrEmpty(Name))
                        {
                            return "Module name cannot be empty";
                        }
                        break;
                    case nameof(Code):
                        if (string.IsNullOrEmpty(Code))
                        {
                            return "Version cannot be empty";
                        }
                        break;
                    case nameof(Platform):
                        if (string.IsNullOrEmpty(Platform))
                        {
                            return $"{nameof(Platform)} cannot be empty";
                        }
                        break;
                    case nameof(Severity):
                        // The range is inclusive: 0 and 255 pass, while -1 or 256 return this
                        // message.
                        if(Severity < 0 || Severity > 255)
                        {
                            return $"{nameof(Severity)} must be between 0 and 255";
                        }
                        break;
                }
                // Properties not listed in the switch, such as DeviceType, are never reported as
                // invalid.
                return string.Empty;
            }
        }
    }
}
