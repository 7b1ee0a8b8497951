/*
 * Carries a recorded version for a device, platform and module, together with its creation and
 * last-modified times, and raises change notifications from every property. Both timestamp setters
 * reject any DateTime whose Kind is not Utc before they compare values, so even a local time equal
 * to the stored one throws. CopyTo pushes the values through the target's public setters, so the
 * target raises its own PropertyChanged events and enforces the same UTC rule.
 */
using System;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class VersionEntity : EntityBase
    {
        private Device _device;
        private string _platformName;
        private string _moduleName;
        private string _version;
        private DateTime? _utcLastModified;
        private DateTime _utcCreated;

        public override void CopyTo(object target)
        {
            (target as VersionEntity).Device = _device;
            (target as VersionEntity).PlatformName = _platformName;
            (target as VersionEntity).ModuleName = _moduleName;
            (target as VersionEntity).Version = _version;
            (target as VersionEntity).UtcLastModified = _utcLastModified;
            (target as VersionEntity).UtcCreated = DateTime.SpecifyKind(_utcCreated, DateTimeKind.Utc);

            base.CopyTo(target);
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
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(Device)));
                }
            }
        }

        public string PlatformName
        {
            get
            {
                return _platformName;
            }
            set
            {
                if (value != _platformName)
                {
                    _platformName = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(PlatformName)));
                }
            }
        }

        public string ModuleName
        {
            get
            {
                return _moduleName;
            }
            set
            {
                if (value != _moduleName)
                {
                    _moduleName = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(ModuleName)));
                }
            }
        }

        public string Version
        {
            get
            {
                return _version;
            }
            set
            {
                if (value != _version)
                {
                    _version = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(Version)));
                }
            }
        }

        public DateTime? UtcLastModified
        {
            get
            {
                return _utcLastModified;
            }
            set
            {
                // Null means there is no modification time and skips the kind check; a value of
                // Local or Unspecified kind throws.
                if (value.HasValue && value.Value.Kind != DateTimeKind.Utc)
                {
                    throw new ArgumentException("DateTime kind must be Utc", nameof(value));
                }

                // DateTime equality compares ticks only, not Kind, but the check above already
                // limits both sides to Utc or null.
                if (value != _utcLastModified)
                {
                    _utcLastModified = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(UtcLastModified)));
                }
            }
        }

        public DateTime UtcCreated
        {
            get
            {
                return _utcCreated;
            }
            set
            {
                // Unlike UtcLastModified, this property is not nullable, so every assigned value
                // must be Utc.
                if (value.Kind != DateTimeKind.Utc)
                {
                    throw new ArgumentException("DateTime kind must be Utc", nameof(value));
                }

                if (value != _utcCreated)
                {
                    _utcCreated = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(UtcCreated)));
                }
            }
        }
    }
}
