/*
 * Records that a device held one status item over a UTC span: StatusType picks what is tracked,
 * with the constants below as its values, and ItemId holds the item. Subclasses read ItemId as an
 * enum or an entity and learn of its changes through the OnItemIdChanged hook. All DateTime
 * setters reject non-Utc kinds, and every setter raises PropertyChanged only on a real change.
 */
using System;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server {
  public class TimedStatusRecord : EntityBase, IHaveTimeSpan, IHaveUnit {
    #region Constants

    /// <summary>
    /// StatusType values; nothing in this class compares StatusType with them.
    /// </summary>
    public const int UtilisationState = 9;
    public const int WorkingState = 10;
    public const int RawUtilisationState = 11;
    public const int CurrentOperator = 268435457;
    public const int CurrentActivity = 268435458;
    public const int CurrentDelaycode = 268435459;
    public const int CurrentMaterial = 268435460;
    public const int CurrentSourceGeofence = 268435461;
    public const int CurrentDestinationGeofence = 268435462;
    public const int CurrentAssociatedVehicle = 268435467;
    public const int HostUptime = 536870913;
    public const int PamsdUptime = 536870914;
    public const int CurrentPeerDevice = 536870920;
    public const int CurrentGeofence = 536870921;
    public const int ProductionStatusId = 536870922;
    
    #endregion

    #region Overrides
    /// <summary>
    /// Runs the base copy first, then assigns through the target's setters, so the target raises
    /// notifications and its OnItemIdChanged override runs when ItemId differs.
    /// </summary>
    public override void CopyTo(object target) {
      base.CopyTo(target);
      (target as TimedStatusRecord).Device = _device;
      (target as TimedStatusRecord).UtcStart = _utcStart;
      (target as TimedStatusRecord).UtcEnd = _utcEnd;
      (target as TimedStatusRecord).UtcLastModified = _utcLastModified;
      (target as TimedStatusRecord).StatusType = _statusType;
      (target as TimedStatusRecord).ItemId = _itemId;
      (target as TimedStatusRecord).IsActive = _isActive;
      (target as TimedStatusRecord).IsEnabled = _isEnabled;
    }
    #endregion

    #region Properties

    public Device Device {
      get { return _device; }
      set {
        if (value != _device) {
          _device = value;
          OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Device"));
        }
      }
    }

    public DateTime? UtcStart {
      get { return _utcStart; }
      set {
        // Null is accepted; a present value with Local or Unspecified kind throws
        // ArgumentException before any comparison.
        if (value.HasValue) {
          if (value.Value.Kind != DateTimeKind.Utc) {
            throw new ArgumentException("DateTime kind must be Utc", "value");
          }
        }
        if (!value.Equals(_utcStart)) {
          _utcStart = value;
          OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("UtcStart"));
        }
      }
    }

    /// <summary>
    /// Nothing ties UtcEnd to UtcStart: the end may be null or earlier than the start.
    /// </summary>
    public DateTime? UtcEnd {
      get { return _utcEnd; }
      set {
        if (value.HasValue) {
          if (value.Value.Kind != DateTimeKind.Utc) {
            throw new ArgumentException("DateTime kind must be Utc", "value");
          }
        }
        if (!value.Equals(_utcEnd)) {
          _utcEnd = value;
          OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("UtcEnd"));
        }
      }
    }

    public int StatusType {
      get { return _statusType; }
      set {
        if (value != _statusType) {
          _statusType = value;
          OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("StatusType"));
        }
      }
    }

    public int ItemId {
      get { return _itemId; }
      set {
        // OnItemIdChanged runs before the ItemId notification, so a subclass's State or Entity
        // event reaches listeners first.
        if (value != _itemId) {
          _itemId = value;
          OnItemIdChanged();
          OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ItemId"));
        }
      }
    }

    public DateTime UtcLastModified {
      get { return _utcLastModified; }
      set {
        // The value is not nullable, so every value must be Utc; the field starts at
        // EntityBase.UtcMinValue.
        if (value.Kind != DateTimeKind.Utc) {
          throw new ArgumentException("DateTime kind must be Utc", "value");
        }
        if (!value.Equals(_utcLastModified)) {
          _utcLastModified = value;
          OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("UtcLastModified"));
        }
      }
    }

    /// <summary>
    /// Three states: null until set, then true or false.
    /// </summary>
    public bool? IsActive {
      get { return _isActive; }
      set {
        if (value != _isActive) {
          _isActive = value;
          OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("IsActive"));
        }
      }
    }

    public bool IsEnabled {
      get { return _isEnabled; }
      set {
        if (value != _isEnabled) {
          _isEnabled = value;
          OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("IsEnabled"));
        }
      }
    }
    
    /// <summary>
    /// The default does nothing; subclasses override it to raise the notification for the property
    /// they derive from ItemId.
    /// </summary>
    protected virtual void OnItemIdChanged() { }
    #endregion

    #region Implementation of IHaveUnit

    /// <summary>
    /// Reads Device.Unit on each call, so Device must be set first; a null Device throws
    /// NullReferenceException.
    /// </summary>
    public Unit Unit {
      get { return Device.Unit; }
    }
    #endregion


    #region Locals
    private Device _device;
    private DateTime _utcLastModified = EntityBase.UtcMinValue;
    private DateTime? _utcStart;
    private DateTime? _utcEnd;
    private int _statusType;
    private int _itemId;
    private bool? _isActive;
    /// <summary>
    /// Records start enabled.
    /// </summary>
    private bool _isEnabled = true;
    #endregion
  }
}
