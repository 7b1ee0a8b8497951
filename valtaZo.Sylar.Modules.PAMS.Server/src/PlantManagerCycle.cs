/*
 * Holds one plant cycle of a device: when and where it started, its on and off times, positions,
 * methods and Smu readings, fuel used, an enabled flag, and creation and modification stamps. Each
 * setter raises PropertyChanged only when the value changes, and every DateTime setter rejects a
 * value whose Kind is not Utc. Latency and the bounding box are computed on read from these
 * fields. Validation is handed to a replaceable Validator delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server {
  public class PlantManagerCycle : EntityBase, IHaveBoundingBox {
    /// <summary>
    /// Assigns through the target's setters, so notifications are raised there and the Utc checks
    /// run again; the Validator delegate is not copied, so the target keeps its own.
    /// </summary>
    public override void CopyTo( object target ) {
      ( target as PlantManagerCycle ).Device = _device;
      ( target as PlantManagerCycle ).Flags = _flags;
      ( target as PlantManagerCycle ).UtcStart = _utcStartTime;
      ( target as PlantManagerCycle ).StartPosition = _startPosition;
      ( target as PlantManagerCycle ).UtcOnDate = _utcOnDate;
      ( target as PlantManagerCycle ).OnPosition = _onPosition;
      ( target as PlantManagerCycle ).OnMethod = _onMethod;
      ( target as PlantManagerCycle ).OnSmu = _onSmu;
      ( target as PlantManagerCycle ).UtcOffDate = _utcOffDate;
      ( target as PlantManagerCycle ).OffPosition = _offPosition;
      ( target as PlantManagerCycle ).OffMethod = _offMethod;
      ( target as PlantManagerCycle ).OffSmu = _offSmu;
      ( target as PlantManagerCycle ).FuelUsed = _fuelUsed;
      ( target as PlantManagerCycle ).IsEnabled = _isEnabled;
      ( target as PlantManagerCycle ).UtcLastModified = _utcLastModified;
      ( target as PlantManagerCycle ).UtcCreated = _utcCreated;
      base.CopyTo( target );
    }
    #region Properties

    public Device Device {
      get { return _device; }
      set {
        if ( value != _device ) {
          _device = value;
          OnPropertyChanged( new System.ComponentModel.PropertyChangedEventArgs( "Device" ) );
        }
      }
    }

    public uint Flags {
      get { return _flags; }
      set {
        if ( value != _flags ) {
          _flags = value;
          OnPropertyChanged( new System.ComponentModel.PropertyChangedEventArgs( "Flags" ) );
        }
      }
    }

    public DateTime? UtcStart {
      get { return _utcStartTime; }
      set {
        // Null is accepted and only a present value must be Utc, so DateTime.Now, which has Local
        // kind, throws, and an Unspecified value throws too.
        if ( value.HasValue ) {
          if ( value.Value.Kind != DateTimeKind.Utc ) {
            throw new ArgumentException( "DateTime kind must be Utc", "value" );
          }
        }
        // The Kind check runs first, so a non-Utc value throws even when it matches the current
        // ticks; the comparison itself looks only at HasValue and ticks.
        if ( value != _utcStartTime ) {
          _utcStartTime = value;
          OnPropertyChanged( new System.ComponentModel.PropertyChangedEventArgs( "UtcStart" ) );
        }
      }
    }

    public GpsPosition StartPosition {
      get { return _startPosition; }
      set {
        if ( value != _startPosition ) {
          _startPosition = value;
          OnPropertyChanged( new System.ComponentModel.PropertyChangedEventArgs( "StartPosition" ) );
        }
      }
    }

    public DateTime? UtcOnDate {
      get { return _utcOnDate; }
      set {
        if ( value.HasValue ) {
          if ( value.Value.Kind != DateTimeKind.Utc ) {
            throw new ArgumentException( "DateTime kind must be Utc", "value" );
          }
        }
        if ( value != _utcOnDate ) {
          _utcOnDate = value;
          OnPropertyChanged( new System.ComponentModel.PropertyChangedEventArgs( "UtcOnDate" ) );
        }
      }
    }

    /// <summary>
    /// The reading is not checked: null, zero and negative spans are all stored as given.
    /// </summary>
    public TimeSpan? OnSmu {
      get { return _onSmu; }
      set {
        if ( value != _onSmu ) {
          _onSmu = value;
          OnPropertyChanged( new System.ComponentModel.PropertyChangedEventArgs( "OnSmu" ) );
        }
      }
    }

    public GpsPosition OnPosition {
      get { return _onPosition; }
      set {
        if ( value != _onPosition ) {
          _onPosition = value;
          OnPropertyChanged( new System.ComponentModel.PropertyChangedEventArgs( "OnPosition" ) );
        }
      }
    }

    public PlantManagerCycleOnOffMethod? OnMethod {
      get { return _onMethod; }
      set {
        if ( value != _onMethod ) {
          _onMethod = value;
          OnPropertyChanged( new System.ComponentModel.PropertyChangedEventArgs( "OnMethod" ) );
        }
      }
    }

    public DateTime? UtcOffDate {
      get { return _utcOffDate; }
      set {
        if ( value.HasValue ) {
          if ( value.Value.Kind != DateTimeKind.Utc ) {
            throw new ArgumentException( "DateTime kind must be Utc", "value" );
          }
        }
        if ( value != _utcOffDate ) {
          _utcOffDate = value;
          OnPropertyChanged( new System.ComponentModel.PropertyChangedEventArgs( "UtcOffDate" ) );
        }
      }
    }

    public GpsPosition OffPosition {
      get { return _offPosition; }
      set {
        if ( value != _offPosition ) {
          _offPosition = value;
          OnPropertyChanged( new System.ComponentModel.PropertyChangedEventArgs( "OffPosition" ) );
        }
      }
    }

    public PlantManagerCycleOnOffMethod? OffMethod {
      get { return _offMethod; }
      set {
        if ( value != _offMethod ) {
          _offMethod = value;
          OnPropertyChanged( new System.ComponentModel.PropertyChangedEventArgs( "OffMethod" ) );
        }
      }
    }

    public TimeSpan? OffSmu {
      get { return _offSmu; }
      set {
        if ( value != _offSmu ) {
          _offSmu = value;
          OnPropertyChanged( new System.ComponentModel.PropertyChangedEventArgs( "OffSmu" ) );
        }
      }
    }

    /// <summary>
    /// Any double is stored, including a negative one; NaN never compares equal, so assigning NaN
    /// again still raises FuelUsed each time.
    /// </summary>
    public double? FuelUsed {
      get { return _fuelUsed; }
      set {
        if ( value != _fuelUsed ) {
          _fuelUsed = value;
          OnPropertyChanged( new System.ComponentModel.PropertyChangedEventArgs( "FuelUsed" ) );
        }
      }
    }

    public bool IsEnabled {
      get { return _isEnabled; }
      set {
        if ( value != _isEnabled ) {
          _isEnabled = value;
          OnPropertyChanged( new System.ComponentModel.PropertyChangedEventArgs( "IsEnabled" ) );
        }
      }
    }

    /// <summary>
    /// The value is not nullable, so every assignment goes through the Utc check; the field starts
    /// at EntityBase.UtcMinValue.
    /// </summary>
    public DateTime UtcLastModified {
      get { return _utcLastModified; }
      set {
        if ( value.Kind != DateTimeKind.Utc ) {
          throw new ArgumentException( "DateTime kind must be Utc", "value" );
        }
        if ( value != _utcLastModified ) {
          _utcLastModified = value;
          OnPropertyChanged( new System.ComponentModel.PropertyChangedEventArgs( "UtcLastModified" ) );
        }
      }
    }

    public DateTime UtcCreated {
      get { return _utcCreated; }
      set {
        if ( value.Kind != DateTimeKind.Utc ) {
          throw new ArgumentException( "DateTime kind must be Utc", "value" );
        }
        if ( value != _utcCreated ) {
          _utcCreated = value;
          OnPropertyChanged( new System.ComponentModel.PropertyChangedEventArgs( "UtcCreated" ) );
        }
      }
    }

    /// <summary>
    /// Delay from the off time to the creation of this record, and zero when there is no off date.
    /// Otherwise created minus off goes to ClampPositiveAndTruncateToSeconds: off at 10:00:00 and
    /// created at 10:00:05.750 hand it a 5.75 s span. No Latency notification is raised when either
    /// input changes.
    /// </summary>
    public TimeSpan Latency {
      get {
        if ( !_utcOffDate.HasValue ) return TimeSpan.Zero;
        return ClampPositiveAndTruncateToSeconds( _utcCreated - _utcOffDate.Value );
      }
    }

    /// <summary>
    /// Takes this cycle and a column name and returns the message for that column; Validate calls
    /// it.
    /// </summary>
    public Func<PlantManagerCycle, string, string> Validator {
      get { return _validator; }
      set {
        if ( value != _validator ) {
          _validator = value;
          OnPropertyChanged( new System.ComponentModel.PropertyChangedEventArgs( "Validator" ) );
        }
      }
    }

    /// <summary>
    /// With no delegate set, the cycle reports no error for any column.
    /// </summary>
    protected override string Validate( string columnName = "" ) {
      if ( _validator != null ) return _validator( this, columnName );
      return String.Empty;
    }
    #endregion

    #region Implementation of IHaveBoundingBox

    /// <summary>
    /// True only when both the start and the off positions have a location in the active site's
    /// Srs; the on position is not used.
    /// </summary>
    public bool HasBoundingBox {
      get { return StartPosition != null && StartPosition.HasLocation( Root.Instance.ActiveSite.Srs ) && OffPosition != null && OffPosition.HasLocation( Root.Instance.ActiveSite.Srs ); }
    }

    /// <summary>
    /// Unions whichever of the start and off locations exist in the active site's Srs. With only
    /// one, the box holds that point even though HasBoundingBox is false; with neither, it is the
    /// untouched new BoundingBox. The site is read on each call, so the result follows the active
    /// site.
    /// </summary>
    public BoundingBox BoundingBox {
      get {
        BoundingBox box = new BoundingBox();
        if ( StartPosition != null && StartPosition.HasLocation( Root.Instance.ActiveSite.Srs ) ) box.Union( (System.Windows.Point)StartPosition.GetLocation( Root.Instance.ActiveSite.Srs ) );
        if( OffPosition != null && OffPosition.HasLocation( Root.Instance.ActiveSite.Srs ) ) box.Union( (System.Windows.Point)OffPosition.GetLocation( Root.Instance.ActiveSite.Srs ) );
        return box;
      }
    }

    #endregion

    private Device _device;
    private uint _flags;
    private DateTime? _utcStartTime = null;
    private GpsPosition _startPosition = null;
    private DateTime? _utcOnDate = null;
    private GpsPosition _onPosition = null;
    private PlantManagerCycleOnOffMethod? _onMethod = null;
    private TimeSpan? _onSmu = null;
    private DateTime? _utcOffDate = null;
    private GpsPosition _offPosition = null;
    private PlantManagerCycleOnOffMethod? _offMethod = null;
    private TimeSpan? _offSmu = null;
    private Double? _fuelUsed = null;
    /// <summary>
    /// New cycles start enabled.
    /// </summary>
    private bool _isEnabled = true;
    /// <summary>
    /// The created and modified stamps start at EntityBase.UtcMinValue until they are set.
    /// </summary>
    private DateTime _utcLastModified = EntityBase.UtcMinValue;
    private DateTime _utcCreated = EntityBase.UtcMinValue;
    Func<PlantManagerCycle, string, string> _validator;
  }
}
