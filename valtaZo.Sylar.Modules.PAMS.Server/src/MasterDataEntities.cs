using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    /// <summary>
    /// A GPS position with added decoration.
    /// </summary>
    public class GpsPosition : EntityBase, IHaveSpatialLocation
    {
        /// <summary>
        /// Gets or sets the device that reported this GPS position.
        /// </summary>
        public Device Device { get; set; }
        
        /// <summary>
        /// Gets or sets the date and time (UTC) when the position was obtained.
        /// </summary>
        public DateTime UtcDate
        {
            get
            {
                return _utcDate;
            }

            set
            {
                if (value.Kind != DateTimeKind.Utc)
                    throw new ArgumentException("DateTime kind must be Utc", nameof(value));
                _utcDate = value;
            }
        }

        /// <summary>
        /// Gets or sets the latitude of the position in degrees relative to the equator.
        /// </summary>
        public double? Latitude { get; set; }

        /// <summary>
        /// Gets or sets the longitude of the position in degrees relative to Greenwich.
        /// </summary>
        public double? Longitude { get; set; }

        /// <summary>
        /// Gets or sets the altitude of the device above the ellipsoid.
        /// </summary>
        public float? Altitude { get; set; }

        /// <summary>
        /// Gets or sets the speed of the device in meters per second.
        /// </summary>
        public float? Speed { get; set; }

        /// <summary>
        /// Gets or sets the horizontal navigation track relative north.
        /// </summary>
        public float? Track { get; set; }

        /// <summary>
        /// Gets or sets the heading of the device in degrees relative to the north.
        /// </summary>
        public float? Heading { get; set; }

        /// <summary>
        /// Gets or sets the number of satellites visible above the horizon.
        /// </summary>
        public short? SatellitesVisible { get; set; }

        /// <summary>
        /// Gets or sets the number of satellites visible above the horizon and used in fix calculation.
        /// </summary>
        public short? SatellitesUsed { get; set; }

        /// <summary>
        /// Gets or sets the type of <see cref="Sylar.Infrastructure.FixType"/> used to obtain this location.
        /// </summary>
        public int? FixType { get; set; }

        /// <summary>
        /// Gets or sets the date and time of when this position was created.
        /// </summary>
        public DateTime UtcCreated
        {
            get { return _utcCreatedDate; }
            set
            {
                if (value.Kind != DateTimeKind.Utc)
                    throw new ArgumentException("DateTime kind must be Utc", nameof(value));

                if (value != _utcCreatedDate)
                {
                    _utcCreatedDate = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("UtcCreated"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the geofence that this position is registered in. Allows null
        /// </summary>
        public Geofence Geofence { get; set; }

        /// <summary>
        /// Gets or sets the error of <see cref="Latitude"/> and <see cref="Longitude"/> in meters.
        /// </summary>
        public float? HorizontalError { get; set; }

        /// <summary>
        /// Gets or sets the error of <see cref="Altitude"/> in meters.
        /// </summary>
        public float? VerticalError { get; set; }

        /// <summary>
        /// Gets or sets the lock type used to obtain this location.
        /// </summary>
        public byte? LockType { get; set; }

        private DateTime _utcDate = UtcMinValue;
        private DateTime _utcCreatedDate = UtcMinValue;
        private SpatialLocation _location = SpatialLocation.Unset;


        /// <summary>
        /// Initializes a new instance of the GpsPosition class.
        /// </summary>
        public GpsPosition() { }

        /// <summary>
        /// Initializes a new instance of the GpsPosition class.
        /// </summary>
        /// <param name="latitude">The initial value of <see cref="Latitude"/></param>
        /// <param name="longitude">The initial value of <see cref="Longitude"/></param>
        /// <param name="altitude">The initial value of <see cref="Altitude"/></param>
        public GpsPosition( double? latitude, double? longitude, float? altitude )
        {
            Latitude = latitude;
            Longitude = longitude;
            Altitude = altitude;
        }

        /// <summary>
        /// Gets the delay between <see cref="UtcDate"/> and <see cref="UtcCreated"/>
        /// </summary>
        public TimeSpan Latency
        {
            get { return ClampPositiveAndTruncateToSeconds( UtcCreated - UtcDate ); }
        }

        private SpatialReferenceSystemInfo _lastSrs = null;
        private double? _lastLatitude;
        private double? _lastLongitude;
        private void UpdateLocation(SpatialReferenceSystemInfo srs)
        {
            _lastSrs = srs;
            _lastLatitude = Latitude;
            _lastLongitude = Longitude;
            _location = SpatialLocation.Unset;
            if (srs != null && Latitude.HasValue && Longitude.HasValue)
                srs.CoordinateTransformService.TryConvertFromWgs84(Latitude.Value, Longitude.Value, srs, out _location);
        }

        /// <summary>
        /// Checks whether the geoposition has a valid location in the specified spatial reference system.
        /// </summary>
        /// <param name="srs">The SRS in which the location's valid state is tested.</param>
        /// <returns>True, of this geoposition has a location in the specified SRS. Otherwise false.</returns>
        public bool HasLocation(SpatialReferenceSystemInfo srs)
        {
            if (_lastSrs != srs || _lastLatitude != Latitude || _lastLongitude != Longitude)
                UpdateLocation(srs);
            return _location != SpatialLocation.Unset;
        }

        /// <summary>
        /// Converts the geo-position to location in a spatial reference system.
        /// </summary>
        /// <param name="srs">The SRS the geo-position is expressed in.</param>
        /// <returns>The geo-position expressed a spatial location.</returns>
        public SpatialLocation GetLocation(SpatialReferenceSystemInfo srs)
        {
            if (_lastSrs != srs || _lastLatitude != Latitude || _lastLongitude != Longitude)
                UpdateLocation(srs);
            return _location;
        }

    }

    /// <summary>
    /// Represents a shift (e.g. day shift, night show)
    /// </summary>
    public class Shift : ListEntityBase
    {
        private TimeSpan _startTimeOfDay;
        private TimeSpan _duration;

        /// <summary>
        /// Validates a property by name. This method is called from the base class before saving.
        /// </summary>
        /// <param name="columnName">
        /// The name of the property. This corresponds to a column in the corresponding view if this entity is ever shown in a <see cref="Xceed.Wpf.DataGrid.DataGridControl"/>.
        /// If an empty string, the whole object will be validated (every property).
        /// </param>
        /// <returns>An empty string if the current value is valid, or an error message if it is invalid.</returns>
        protected override string Validate(string columnName = "")
        {
            var validateAll = string.IsNullOrEmpty(columnName);

            if (validateAll || columnName == "Name")
            {
                if (string.IsNullOrWhiteSpace(Name))
                    return "Invalid name";
            }

            if (validateAll || columnName == "Duration")
            {
                if (Duration <= TimeSpan.Zero)
                    return "Duration must be positive";
            }

            if (validateAll || columnName == "Duration")
            {
                if (Duration > TimeSpan.FromDays(1))
                    return "Duration must be less than 24 hours";
            }

            return string.Empty;
        }

        /// <summary>
        /// Copies the fields of this object to a target object. The <paramref name="target"/> must be of the same concrete type as this object.
        /// </summary>
        /// <param name="target">The object to copy this object's field to.</param>
        public override void CopyTo(object target)
        {
            ((Shift)target).StartTimeOfDay = _startTimeOfDay;
            ((Shift)target).Duration = _duration;
            base.CopyTo(target);
        }

        /// <summary>
        /// Test whether a date time is in this shift. 
        /// </summary>
        /// <param name="utcDateTime">The time of day in UTC time that should be in the shift.</param>
        /// <param name="utcDayStart">The UTC time when the day started.</param>
        /// <returns>True, if UTC time of day is in this shift. otherwise false</returns>
        public bool IsInShift(DateTime utcDateTime, DateTime utcDayStart)
        {
            var timeOfDay = utcDateTime - utcDayStart;
            return timeOfDay >= StartTimeOfDay && timeOfDay - StartTimeOfDay < Duration;
        }

        /// <summary>
        /// The time of day (in clock time) when the shift starts. Must be less than 24 hours.
        /// </summary>
        public TimeSpan StartTimeOfDay
        {
            get { return _startTimeOfDay; }
            set
            {
                if (value != _startTimeOfDay)
                {
                    _startTimeOfDay = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("StartTimeOfDay"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of <see cref="StartTimeOfDay"/> in ticks.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public long StartTimeOfDayTicks
        {
            get { return StartTimeOfDay.Ticks; }
            set
            {
                StartTimeOfDay = TimeSpan.FromTicks(value);
            }
        }

        /// <summary>
        /// The duration of the shift. This should generally be less than 24 hours and larger than 0.
        /// </summary>
        [SuppressMessage( "Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long", Justification = "Time is a very long word" )]
        public TimeSpan Duration
        {
            get { return _duration; }
            set
            {
                if (value != _duration)
                {
                    _duration = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Duration"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of <see cref="Duration"/> in ticks.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public long DurationTicks
        {
            get { return Duration.Ticks; }
            set
            {
                Duration = TimeSpan.FromTicks(value);
            }
        }
    }

    /// <summary>
    /// Represents a type of device that are in use, e.g. a hauler, loader or gps cellphone.
    /// </summary>
    public class DeviceType : ListEntityBase
    {
        private uint _type;

        /// <summary>
        /// Copies the fields of this object to a target object. The <paramref name="target"/> must be of the same concrete type as this object.
        /// </summary>
        /// <param name="target">The object to copy this object's field to.</param>
        public override void CopyTo(object target)
        {
            ((DeviceType) target).Type = _type;
            base.CopyTo(target);
        }

        /// <summary>
        /// Gets the value of this device.
        /// </summary>
        public uint Type
        {
            get { return _type; }
            set
            {
                if (value != _type)
                {
                    _type = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Type"));
                }
            }
        }
    }

    /// <summary>
    /// Represents a person who is an operator of a certain device.
    /// </summary>
    public class Operator : ListEntityBase
    {
        /// <summary>
        /// Validates a property by name. This method is called from the base class before saving.
        /// </summary>
        /// <param name="columnName">
        /// The name of the property. This corresponds to a column in the corresponding view if this entity is ever shown in a <see cref="Xceed.Wpf.DataGrid.DataGridControl"/>.
        /// If an empty string, the whole object will be validated (every property).
        /// </param>
        /// <returns>An empty string if the current value is valid, or an error message if it is invalid.</returns>
        protected override string Validate(string columnName = "")
        {
            if (string.IsNullOrEmpty(columnName) || columnName == "Name")
            {
                if (string.IsNullOrWhiteSpace(Name))
                    return "Invalid name";
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Represents a reason for why a device isn't working as intended.
    /// </summary>
    public class DelayCode : TreeStructuredEntityBase<DelayCode>
    {
        private WorkState _workState;
        private bool _isPlanned;

        /// <summary>
        /// Copies the fields of this object to a target object. The <paramref name="target"/> must be of the same concrete type as this object.
        /// </summary>
        /// <param name="target">The object to copy this object's field to.</param>
        public override void CopyTo(object target)
        {
            ((DelayCode) target).WorkState = _workState;
            ((DelayCode) target).IsPlanned = _isPlanned;
            base.CopyTo(target);
        }

        /// <summary>
        /// Gets or sets the work state of a device when it has this delay.
        /// </summary>
        public WorkState WorkState
        {
            get { return _workState; }
            set
            {
                if (value != _workState)
                {
                    _workState = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("WorkState"));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the delay of a loader is planned.
        /// </summary>
        public bool IsPlanned
        {
            get { return _isPlanned; }
            set
            {
                if (value != _isPlanned)
                {
                    _isPlanned = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("IsPlanned"));
                }
            }
        }
    }

    /// <summary>
    /// Represents a read-only machine status parameter from a device.
    /// </summary>
    public class ParameterValue : EntityBase
    {
        private object _value;

        /// <summary>
        /// Gets or sets id of the parameter
        /// </summary>
        public uint ParameterId { get; set; }

        /// <summary>
        /// Gets or sets the device of this value
        /// </summary>
        public Device Device { get; set; }

        /// <summary>
        /// Copies the fields of this object to a target object. The <paramref name="target"/> must be of the same concrete type as this object.
        /// </summary>
        /// <param name="target">The object to copy this object's field to.</param>
        public override void CopyTo(object target)
        {
            ((ParameterValue) target).ParameterId = ParameterId;
            ((ParameterValue) target).Device = Device;
            ((ParameterValue) target).Value = Value;
            ((ParameterValue) target).UtcLastUpdate = UtcLastUpdate;
            ((ParameterValue) target).UtcReadingTime = UtcReadingTime;
            base.CopyTo(target);
        }

        /// <summary>
        /// Gets or sets the value of the parameter
        /// </summary>
        public object Value
        {
            get { return _value; }
            set
            {
                if (!Equals(value, _value))
                {
                    _value = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Value"));
                }
            }
        }

        private DateTime _utcLastUpdate = UtcMinValue;

        /// <summary>
        /// UTC time when the device initially sent this value. If UtcLastUpdate &lt; UtcReadingTime, the value was
        /// created when disconnected.
        /// </summary>
        public DateTime UtcLastUpdate
        {
            get { return _utcLastUpdate; }
            set
            {
                if (value.Kind != DateTimeKind.Utc)
                    throw new ArgumentException("DateTime kind must be Utc", nameof(value));

                if (value != _utcLastUpdate)
                {
                    _utcLastUpdate = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("UtcLastUpdate"));
                }
            }
        }

        private DateTime _utcReadingTime = UtcMinValue;

        /// <summary>
        /// The time when this value was last updated. Can either be Min value, when set by the system, User when initially created, or UTC
        /// </summary>
        public DateTime UtcReadingTime
        {
            get { return _utcReadingTime; }
            set
            {
                if (value.Kind != DateTimeKind.Utc)
                    throw new ArgumentException("DateTime kind must be Utc", nameof(value));

                if (value != _utcReadingTime)
                {
                    _utcReadingTime = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("UtcReadingTime"));
                }
            }
        }
    }

    /// <summary>
    /// A list entity that has a parent relation to other entities of the same type. Thus, entities of this type are hierarchically structured.
    /// </summary>
    /// <typeparam name="T">The type of the parent.</typeparam>
    public abstract class TreeStructuredEntityBase<T> : ListEntityBase, ITreeStructuredEntity where T : EntityBase
    {
        private TreeStructuredEntityBase<T> _parent;

        /// <summary>
        /// Returns the ancestor of this entity which isn't also a decendant of another entity. E.g. parent.GetRoot == this iff parent.Parent == null
        /// </summary>
        public T GetRoot()
        {
            if (Parent == null)
                return this as T; // This object is T the entity is assumed not to have N ancestors
            return Parent.GetRoot();
        }

        /// <summary>
        /// Copies the fields of this object to a target object. The <paramref name="target"/> must be of the same concrete type as this object.
        /// </summary>
        /// <param name="target">The object to copy this object's field to.</param>
        public override void CopyTo(object target)
        {
            ((TreeStructuredEntityBase<T>)target)._parent = _parent;
            base.CopyTo(target);
        }

        /// <summary>
        /// Gets or sets the parent.
        /// </summary>
        public TreeStructuredEntityBase<T> Parent
        {
            get { return _parent; }
            set
            {
                if (value != _parent)
                {
                    _parent = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Parent"));
                }
            }
        }

        ITreeStructuredEntity ITreeStructuredEntity.Parent
        {
            get { return _parent; }
        }
    }

    /// <summary>
    /// Represents a Device entity used in name and value with sub and type field
    /// </summary>
    public class Device : ListEntityBase
    {
        private DeviceType _deviceType;
        private byte _subtype;
        private string _description = string.Empty;
        private bool? _isInCommsBypassMode;
        private string _ipAddress = string.Empty;
        private SpatialModel _spatialModel;
        private Unit _unit;

        public Device() { }

        /// <summary>
        /// Called when <see cref="ListEntityBase.Name"/> has changed.
        /// </summary>
        protected override void OnNameChanged()
        {
            Unit = null;
            base.OnNameChanged();
        }

        /// <summary>
        /// Called when the enabled state of this device has changed.
        /// </summary>
        protected override void OnIsEnabledChanged()
        {
            Unit = null;
        }

        /// <summary>
        /// Copies the fields of this object to a target object. The <paramref name="target"/> must be of the same concrete type as this object.
        /// </summary>
        /// <param name="target">The object to copy this object's field to.</param>
        public override void CopyTo(object target)
        {
            ((Device)target).DeviceType = _deviceType;
            ((Device)target).Subtype = _subtype;
            ((Device)target).Description = _description;
            ((Device)target).IPAddress = _ipAddress;
            ((Device)target).SpatialModel = _spatialModel;
            ((Device)target).IsInCommsBypassMode = _isInCommsBypassMode;
            base.CopyTo(target);
        }

        /// <summary>
        /// Gets or sets the device type for this device.
        /// </summary>
        public DeviceType DeviceType
        {
            get { return _deviceType; }
            set
            {
                if (value != _deviceType)
                {
                    _deviceType = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("DeviceType"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the subtype property that specifies the sub type of the <see cref="DeviceType"/> of this <see cref="Device"/>
        /// </summary>
        public byte Subtype
        {
            get { return _subtype; }
            set
            {
                if (value != _subtype)
                {
                    _subtype = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Subtype"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the description of this device.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set
            {
                if (value != _description)
                {
                    _description = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Description"));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this device is in comms bypass mode, i.e. data is obtained from this device without any communication hardware
        /// between this device and the data-acquirer. When true, the data isn't uploaded to the same central as the rest of the system is communicating with,
        /// and thus aren't a part of PAMS, but has gotten data from these devices.
        /// </summary>
        public bool? IsInCommsBypassMode
        {
            get { return _isInCommsBypassMode; }
            set
            {
                if (value != _isInCommsBypassMode)
                {
                    _isInCommsBypassMode = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("IsInCommsBypassMode"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the IP address of this device. This is only available as a data displayer in the parameter configurator.
        /// </summary>
        public string IPAddress
        {
            get { return _ipAddress; }
            set
            {
                if (value != _ipAddress)
                {
                    _ipAddress = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("IPAddress"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the spatial model of this device. May be null.
        /// </summary>
        public SpatialModel SpatialModel
        {
            get { return _spatialModel; }
            set
            {
                if (value != _spatialModel)
                {
                    _spatialModel = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("SpatialModel"));
                }
            }
        }

        /// <summary>
        /// Gets the unit that this device represents.
        /// </summary>
        public Unit Unit
        {
            get
            {
                if (_unit == null && !string.IsNullOrEmpty(Name))
                {
                    Unit = ServerRoot.Instance.MasterData.GetUnitOrAddNew( this );
                }
                return _unit;
            }
            private set
            {
                if (value != _unit)
                {
                    var isChanged = IsChanged; // Dirty hack. Avoid marking the device as IsChanged
                    _unit = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Unit"));
                    IsChanged = isChanged;
                }
            }
        }
    }



    /// <summary>
    /// Represents an event code specific to a vendor
    /// </summary>
    public class EventCodeInfo : ListEntityBase
    {
        /// <summary>
        /// Gets a string describing this event code.
        /// </summary>
        /// <returns>The type name, id, name, vendor id and hexadecimal event code of this event code.</returns>
        public override string ToString()
        {
            return GetType().FullName + ": " + Id + ", " + Name + "(" + _vendorId + ",0x" + _eventCode.ToString( "X" ) + ")";
        }

        private int _vendorId;
        private int _eventCode;
        private byte _severity;
        private bool _showEvents = true;

        /// <summary>
        /// Fired when <see cref="ShowEvents"/> has changed.
        /// </summary>
        public event EventHandler ShowEventsChanged;

        /// <summary>
        /// Copies the fields of this object to a target object. The <paramref name="target"/> must be of the same concrete type as this object.
        /// </summary>
        /// <param name="target">The object to copy this object's field to.</param>
        public override void CopyTo( object target )
        {
            ((EventCodeInfo) target).VendorId = _vendorId;
            ((EventCodeInfo) target).EventCode = _eventCode;
            ((EventCodeInfo) target).Severity = _severity;
            ((EventCodeInfo) target).EventType = _eventType;
            ((EventCodeInfo) target).FMI = _fmi;
            ((EventCodeInfo) target).MID = _mid;
            base.CopyTo( target );
        }

        private void OnShowEventsChanged( EventArgs e )
		{
			if (ShowEventsChanged != null)
              ShowEventsChanged( this, e );
		}

        /// <summary>
        /// Gets or sets the vendor id that identifies the vendor that issues this event.
        /// </summary>
        public int VendorId
        {
            get { return _vendorId; }
            set
            {
                if (value != _vendorId)
                {
                    _vendorId = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("VendorId"));
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the vender-specific (proprietary) event code that identifies this event from other events.
        /// </summary>
        public int EventCode
        {
            get { return _eventCode; }
            set
            {
                if (value != _eventCode)
                {
                    _eventCode = value;
                    OnPropertyChanged( new PropertyChangedEventArgs( "EventCode" ) );
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the severity that this event has.
        /// </summary>
        public byte Severity
        {
            get { return _severity; }
            set
            {
                if (value != _severity)
                {
                    _severity = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Severity"));
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this event should be shown in the event viewer.
        /// </summary>
        public bool ShowEvents
        {
            get { return _showEvents; }
            set
            {
                if (value != _showEvents)
                {
                    _showEvents = value;
                    OnShowEventsChanged( EventArgs.Empty );
                    OnPropertyChanged( new PropertyChangedEventArgs( "ShowEvents" ) );
                }
            }
        }

        /// <summary>
        /// Gets the category this event is in from the event info.
        /// </summary>
        public EventCategory Category { get { return valtaZo.PAMS.DataAccess.EventCodeInfo.GetCategory( VendorId, EventCode ); } }

        private EventType _eventType;

        /// <summary>
        /// Gets or sets the type of this event code.
        /// </summary>
        public EventType EventType
        {
            get { return _eventType; }
            set
            {
                if (value != _eventType)
                {
                    _eventType = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("EventType"));
                }
            }
        }

        private byte? _fmi;

        /// <summary>
        /// Gets or sets the Failuremode indicator (fmi) of this event code.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "This is the way it is stored, and enum[] is immutable")]
        public byte? FMI
        {
            get { return _fmi; }
            set
            {
                if (value != _fmi)
                {
                    _fmi = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("FMI"));
                }
            }
        }

        private uint? _mid;

        /// <summary>
        /// Gets or sets the Message Identification (mid) of this event code.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "This is the way it is stored, and enum[] is immutable")]
        public uint? MID
        {
            get { return _mid; }
            set
            {
                if (value != _mid)
                {
                    _mid = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("MID"));
                }
            }
        }

        /// <summary>
        /// Validates a property by name. This method is called from the base class before saving.
        /// </summary>
        /// <param name="columnName">
        /// The name of the property. This corresponds to a column in the corresponding view if this entity is ever shown in a <see cref="Xceed.Wpf.DataGrid.DataGridControl"/>.
        /// If an empty string, the whole object will be validated (every property).
        /// </param>
        /// <returns>An empty string if the current value is valid, or an error message if it is invalid.</returns>
        protected override string Validate( string columnName = "" )
        {
            return string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EventCodeInfo"/> class.
        /// </summary>
        public EventCodeInfo() { }
    }

    /// <summary>
    /// Something that is mined, i.e. taken out of the ground. Also used to represent waste.
    /// </summary>
    public class Material : TreeStructuredEntityBase<Material>, IDataErrorInfo
    {
        private bool _isWaste;
        private double? _angleOfRepose;

        /// <summary>
        /// Copies the fields of this object to a target object. The <paramref name="target"/> must be of the same concrete type as this object.
        /// </summary>
        /// <param name="target">The object to copy this object's field to.</param>
        public override void CopyTo(object target)
        {
            ((Material)target).Density = _density;
            ((Material)target)._isWaste = _isWaste;
            ((Material)target)._angleOfRepose = _angleOfRepose;
            base.CopyTo(target);
        }

        /// <summary>
        /// Validates a property by name. This method is called from the base class before saving.
        /// </summary>
        /// <param name="columnName">
        /// The name of the property. This corresponds to a column in the corresponding view if this entity is ever shown in a <see cref="Xceed.Wpf.DataGrid.DataGridControl"/>.
        /// If an empty string, the whole object will be validated (every property).
        /// </param>
        /// <returns>An empty string if the current value is valid, or an error message if it is invalid.</returns>
        protected override string Validate(string columnName = "")
        {
            if (string.IsNullOrEmpty(columnName) || columnName == "Density")
            {
                if (Density <= 0)
                    return "Density must be greater than zero";
            }

            return base.Validate(columnName);
        }

        private double _density = 1;

        /// <summary>
        /// The approximate density in kg/m3 of this material.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long", Justification = "It is a double, not a long")]
        public double Density
        {
            get { return _density; }
            set
            {
                if (value != _density)
                {
                    _density = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Density"));
                }
            }
        }

        /// <summary>
        /// Gets or sets whether this material is waste
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Wst", Justification = "This is a three letter abbreviation")]
        public bool IsWaste
        {
            get { return _isWaste; }
            set
            {
                if (value != _isWaste)
                {
                    _isWaste = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("IsWaste"));
                }
            }
        }

        /// <summary>
        /// The average angle of repose of the material. May be null
        /// </summary>
        public double? AngleOfRepose
        {
            get { return _angleOfRepose; }
            set
            {
                if (value != _angleOfRepose)
                {
                    _angleOfRepose = value;
                    OnPropertyChanged( new PropertyChangedEventArgs( "AngleOfRepose" ) );
                }
            }
        }
    }

    /// <summary>
    /// A defined area that when entered allowes a set of materials
    /// </summary>
    public class Geofence : TreeStructuredEntityBase<Geofence>
    {
        private double? _lowerHeight;
        private double? _upperHeight;
        private double _nx;
        private double _ny;
        private double _nz = 1;
        private Material[] _materials = new Material[0];
        private Device[] _loaders = new Device[0];
        private Vertex[] _vertices = new Vertex[0];
        private BoundingBox _boundingBox;

        
        /// <summary>
        /// Initializes a new instance of the <see cref="Geofence" /> class.
        /// </summary>
        public Geofence() { }

        /// <summary>
        /// Copies the fields of this object to a target object. The <paramref name="target" /> must be of the same concrete type as this object.
        /// </summary>
        /// <param name="target">The object to copy this object's field to.</param>
		public override void CopyTo(object target)
		{
            Geofence g = target as Geofence;
			g._lowerHeight = _lowerHeight;
			g._upperHeight = _upperHeight;
			g._nx = _nx;
			g._ny = _ny;
			g._nz = _nz;
			g._materials = _materials.ToArray();
			g._loaders = _loaders.ToArray();
			g._vertices = _vertices.Select(v => new Vertex(v.Latitude, v.Longitude, g)).ToArray();
			g._boundingBox = null;
			base.CopyTo(target);
		}

        /// <summary>
        /// Gets the bounding box.
        /// </summary>
        /// <returns>Bounding box of the geofence.</returns>
        public BoundingBox GetBoundingBox()
        {
            if ( _boundingBox == null )
            {   // This function isn't sent to the server, so the projection is the project currently being searched
                _boundingBox = new BoundingBox();
                foreach (var v in Vertices)
                {
                    _boundingBox.Union((Point)v.GetLocation(Root.Instance.ActiveSite.Srs));
                }
            }
            return _boundingBox;
        }

        /// <summary>
        /// Gets all edges this geofence consists of.
        /// </summary>
        public IEnumerable<Edge> GetEdges()
        {
            for (int i = 0; i < _vertices.Length; i++)
                yield return new Edge { Geofence = this, StartVertexIndex = i };
        }

        /// <summary>
        /// Validates a property by name. This method is called from the base class before saving.
        /// </summary>
        /// <param name="columnName">
        /// The name of the property. This corresponds to a column in the corresponding view if this entity is ever shown in a <see cref="Xceed.Wpf.DataGrid.DataGridControl"/>.
        /// If an empty string, the whole object will be validated (every property).
        /// </param>
        /// <returns>An empty string if the current value is valid, or an error message if it is invalid.</returns>
        protected override string Validate(string columnName = "")
        {
            var validateAll = string.IsNullOrEmpty(columnName);

            if (validateAll || columnName == "LowerHeight" || columnName == "UpperHeight")
            {
                if (LowerHeight > UpperHeight)
                    return "Lower height is above upper height";
            }

            if (validateAll || columnName == "Loaders")
            {
                if (Loaders != null)
                    if (Loaders.Any(m => !m.IsEnabled))
                        return "An associated loader is disabled";
            }

            if (validateAll || columnName == "Materials")
            {
                if (Materials != null)
                    if (Materials.Any(m => !m.IsEnabled))
                        return "An associated material is disabled";
            }

            return base.Validate(columnName);
        }

        /// <summary>
        /// A height specifying the lower bound of this geofence. May be null if the lower height is undefined
        /// </summary>
        public double? LowerHeight
        {
            get { return _lowerHeight; }
            set
            {
                if (_lowerHeight != value)
                {
                    _lowerHeight = value;
                    OnPropertyChanged( new PropertyChangedEventArgs( "LowerHeight" ) );
                }
            }
        }

        /// <summary>
        /// A height specifying the upper bound of this geofence. May be null if the upper height is undefined
        /// </summary>
        public double? UpperHeight
        {
            get { return _upperHeight; }
            set
            {
                if (_upperHeight != value)
                {
                    _upperHeight = value;
                    OnPropertyChanged( new PropertyChangedEventArgs( "UpperHeight" ) );
                }
            }
        }
        /// <summary>
        /// The x-component of the normal vector that defines parallel lines.
        /// </summary>
        public double Nx
        {
            get { return _nx; }
            set
            {
                if (_nx != value)
                {
                    _nx = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Nx"));
                }
            }
        }

        /// <summary>
        /// The y-component of the normal vector that defines parallel lines.
        /// </summary>
        public double Ny
        {
            get { return _ny; }
            set
            {
                if (_ny != value)
                {
                    _ny = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Ny"));
                }
            }
        }

        /// <summary>
        /// The z-component of the normal vector that defines parallel lines.
        /// </summary>
        public double Nz
        {
            get { return _nz; }
            set
            {
                if (_nz != value)
                {
                    _nz = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Nz"));
                }
            }
        }

        /// <summary>
        /// An array of <see cref="Material"/>s associated with this Geofence.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "This is the way it is stored, and Mafetial[] is immutable")]
        public Material[] Materials
        {
            get { return _materials; }
            set
            {
                if (value != _materials)
                {
                    _materials = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Materials"));
                }
            }
        }

        /// <summary>
        /// An array of <see cref="Device"/>s that may load into this geofence
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "This is the way it is stored, and Device[] is immutable")]
        public Device[] Loaders
        {
            get { return _loaders; }
            set
            {
                if (value != _loaders)
                {
                    _loaders = value;
                    OnPropertyChanged( new PropertyChangedEventArgs( "Loaders" ) );
                }
            }
        }

        /// <summary>
        /// Gets or sets the vertices of this geofence.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "This is the way it is stored, and Device[] is immutable")]
		public Vertex[] Vertices
        {
            get { return _vertices; }
            set
            {
                if (value != _vertices)
                {
                    _vertices = value;
                    OnVerticesChanged();
                    OnPropertyChanged(new PropertyChangedEventArgs(string.Empty));
                }
            }
        }

        /// <summary>
        /// Gets the number of vertices of this geofence.
        /// </summary>
        public int NumberOfVertices { get { return Vertices.Count(); } }

        private void OnVerticesChanged()
        {
            _boundingBox = null;
        }
    }
}
