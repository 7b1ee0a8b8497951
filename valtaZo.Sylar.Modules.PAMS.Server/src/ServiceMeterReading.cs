/*
 * Holds one service meter reading for a device: the meter, the engine operating time it shows,
 * when it was taken, created and last modified, its reading type and an enabled flag. Every setter
 * stores a value and raises PropertyChanged only when it differs. The three timestamp setters
 * first throw ArgumentException for any DateTime whose Kind is not Utc. CopyTo routes each value
 * through those setters on the target, then chains to EntityBase. The class derives from
 * EntityBase with its own IsEnabled and UtcLastModified, so MasterEntityBase's IsChanged tracking
 * does not apply here.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server
{
    using System;

    using valtaZo.PAMS.DataAccess;
    using valtaZo.Sylar.Common;


    public sealed class ServiceMeterReading : EntityBase
    {
        #region Fields

        /// <summary>
        /// The three timestamps start at UtcMinValue. Since CopyTo passes them through the
        /// Utc-checked setters, a copy succeeds only while each value carries Utc kind.
        /// </summary>
        private DateTime _utcTimestamp = UtcMinValue;
        private Device _device;
        private ServiceMeterId _meterId;
        /// <summary>
        /// Defaults to TimeSpan.Zero; the setter accepts any TimeSpan, negative values included.
        /// </summary>
        private TimeSpan _engineOperatingTime;
        private DateTime _utcCreated = UtcMinValue;
        private ServiceMeterReadingType _readingType;
        private bool _isEnabled;
        private DateTime _utcLastModified = UtcMinValue;
        #endregion

        /// <summary>
        /// Target must be a ServiceMeterReading; otherwise the as-cast yields null and the first
        /// assignment throws NullReferenceException. Values go through setters, so the target
        /// notifies for each field that differs. A non-Utc timestamp throws ArgumentException
        /// partway through, leaving the fields set before it already copied.
        /// </summary>
        public override void CopyTo(object target)
        {
            (target as ServiceMeterReading).Device = _device;
            (target as ServiceMeterReading).UtcTimestamp = _utcTimestamp;
            (target as ServiceMeterReading).MeterId = _meterId;
            (target as ServiceMeterReading).EngineOperatingTime = _engineOperatingTime;
            (target as ServiceMeterReading).UtcCreated = _utcCreated;
            (target as ServiceMeterReading).ReadingType = _readingType;
            (target as ServiceMeterReading).IsEnabled = _isEnabled;
            (target as ServiceMeterReading).UtcLastModified = _utcLastModified;

            // The base copy runs only after all eight assignments above have succeeded.
            base.CopyTo(target);
        }

        #region Public properties

        #region Device

        /// <summary>
        /// Gets or sets the Device property.
        /// </summary>
        public Device Device
        {
            get { return _device; }
            set
            {
                if (value != _device)
                {
                    _device = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Device"));
                }
            }
        }

        #endregion

        #region UtcTimestamp

        /// <summary>
        /// Gets or sets the UtcTimestamp property.
        /// </summary>
        public DateTime UtcTimestamp
        {
            get { return _utcTimestamp; }
            set
            {
                // The Kind check precedes the equality test, so a Local or Unspecified value
                // throws even if its ticks equal the stored time.
                if (value.Kind != DateTimeKind.Utc)
                {
                    throw new ArgumentException("DateTime kind must be Utc", "value");
                }

                if (value != _utcTimestamp)
                {
                    _utcTimestamp = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("UtcTimestamp"));
                }
            }
        }

        #endregion

        #region MeterId

        /// <summary>
        /// Gets or sets the MeterId property.
        /// </summary>
        public ServiceMeterId MeterId
        {
            get { return _meterId; }
            set
            {
                if (value != _meterId)
                {
                    _meterId = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("MeterId"));
                }
            }
        }

        #endregion

        #region EngineOperatingTime

        /// <summary>
        /// Gets or sets the EngineOperatingTime property.
        /// </summary>
        public TimeSpan EngineOperatingTime
        {
            get { return _engineOperatingTime; }
            set
            {
                // TimeSpan equality compares ticks, so setting 1.5 hours over a stored 90 minutes
                // raises nothing.
                if (value != _engineOperatingTime)
                {
                    _engineOperatingTime = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("EngineOperatingTime"));
                }
            }
        }

        #endregion

        #region UtcCreated

        /// <summary>
        /// Gets or sets the UtcCreated property.
        /// </summary>
        public DateTime UtcCreated
        {
            get { return _utcCreated; }
            set
            {
                if (value.Kind != DateTimeKind.Utc)
                {
                    throw new ArgumentException("DateTime kind must be Utc", "value");
                }

                if (value != _utcCreated)
                {
                    _utcCreated = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("UtcCreated"));
                }
            }
        }

        #endregion

        #region ReadingType

        /// <summary>
        /// Gets or sets the ReadingType property.
        /// </summary>
        public ServiceMeterReadingType ReadingType
        {
            get { return _readingType; }
            set
            {
                if (value != _readingType)
                {
                    _readingType = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ReadingType"));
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
                // Unlike MasterEntityBase.IsEnabled, no hook runs before this notification.
                if (value != _isEnabled)
                {
                    _isEnabled = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("IsEnabled"));
                }
            }
        }

        #endregion

        #region UtcLastModified

        /// <summary>
        /// Gets or sets the UtcLastModified property.
        /// </summary>
        public DateTime UtcLastModified
        {
            get { return _utcLastModified; }
            set
            {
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

        #endregion Public properties
    }
}
