namespace valtaZo.Sylar.Modules.PAMS.Server
{
    using System;

    using valtaZo.PAMS.DataAccess;
    using valtaZo.Sylar.Common;


    [EfClass(typeof(PAMS_DND_ServiceMeterReadingETEntity))]
    [EfExtension(typeof(ServiceMeterReadingEx))]
    [DataAccessView(typeof(EntityView))]
    [EntityCollectionViewSource(null, "UtcCreated", System.ComponentModel.ListSortDirection.Descending)]
    public sealed class ServiceMeterReading : EntityBase
    {
        #region Fields

        private DateTime _utcTimestamp = UtcMinValue;
        private Device _device;
        private ServiceMeterId _meterId;
        private TimeSpan _engineOperatingTime;
        private DateTime _utcCreated = UtcMinValue;
        private ServiceMeterReadingType _readingType;
        private bool _isEnabled;
        private DateTime _utcLastModified = UtcMinValue;
        #endregion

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
        [DataTransfer(tag = DtoNames.UtcTimestamp, type = DataTransferAttribute.Types.Attribute)]
        [DataController(TableField = "UTC_TIMESTAMP")]
        [DatabaseProperty("UtcTimestamp", NotNull = true)]
        public DateTime UtcTimestamp
        {
            get { return _utcTimestamp; }
            set
            {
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
        [DataTransfer(tag = DtoNames.MeterId, type = DataTransferAttribute.Types.Attribute)]
        [DataController(TableField = "METER_ID")]
        [DatabaseProperty("MeterId", NotNull = true, Unique = false)]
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
        [DataTransfer(tag = DtoNames.EngineOperatingTime, type = DataTransferAttribute.Types.Attribute)]
        [DataController(TableField = "ENGINE_OPERATING_TIME")]
        [DatabaseProperty("EngineOperatingTime", NotNull = true)]
        public TimeSpan EngineOperatingTime
        {
            get { return _engineOperatingTime; }
            set
            {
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
        [DataTransfer(tag = DtoNames.UtcCreated, type = DataTransferAttribute.Types.Attribute)]
        [DataController(TableField = "UTC_CREATED")]
        [DatabaseProperty("UtcCreated", NotNull = true)]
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
        [DataTransfer(tag = DtoNames.ReadingType, type = DataTransferAttribute.Types.Attribute)]
        [DataController(TableField = "READING_TYPE")]
        [DatabaseProperty("ReadingType", NotNull = true)]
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
        [DataTransfer(tag = DtoNames.IsEnabled, type = DataTransferAttribute.Types.Attribute)]
        [DataController(TableField = "IS_ENABLED")]
        [DatabaseProperty("IsEnabled", NotNull = true)]
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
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
        [DataTransfer(tag = DtoNames.UtcLastModified, type = DataTransferAttribute.Types.Attribute)]
        [DataController(TableField = "UTC_LAST_MODIFIED")]
        [DatabaseProperty("UtcLastModified", NotNull = true)]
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
