/*
 * Holds one truck load cycle as a bindable entity: truck and loader devices, tonnage and fuel,
 * phase durations and distances, start, load and end times, material, load groups, three GPS
 * positions and flag bits. Every settable property stores its value and raises PropertyChanged
 * only when the new value differs, and the timestamp setters throw unless the DateTime Kind is
 * Utc. Validate checks fields in a fixed order and returns the first message, unless a
 * caller-supplied Validator delegate takes over. CopyTo pushes values through the target's
 * setters, and the bounding box, Volume and Latency are derived on each read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class TruckLoadCycle : EntityBase, IHaveBoundingBox, IHaveTimeSpan, IHaveUnit
    {
        #region Private Fields

        /// <summary>
        /// Both start at UtcMinValue rather than default(DateTime); their setters reject any
        /// non-Utc value, and Latency subtracts _utcEnd from _utcCreated.
        /// </summary>
        DateTime _utcLastModified = UtcMinValue;
        DateTime _utcCreated = UtcMinValue;

        bool _isEnabled;
        Device _device;
        Device _loader;
        /// <summary>
        /// Nullable measurements: null means no value was recorded, and Validate treats a null
        /// tonnage as invalid while the other measurements are never checked.
        /// </summary>
        double? _tonnage;
        double? _targetTons;
        double? _fuelUsed;
        int? _loaderPasses;
        int? _gearChanges;

        TimeSpan? _loadDuration;
        /// <summary>
        /// Phase durations, each nullable like the measurements; the class stores them without
        /// checks and computes no totals from them.
        /// </summary>
        TimeSpan? _stoppedEmptyTime;
        TimeSpan? _travelEmptyTime;
        double? _travelEmptyDistance;
        TimeSpan? _stoppedLoadedTime;
        TimeSpan? _travelLoadedTime;
        double? _travelLoadedDistance;
        TimeSpan? _idleTime;
        TimeSpan? _queueTime;
        TimeSpan? _runTime;

        /// <summary>
        /// Validate expects start, load and end in that order, but a null on either side of a
        /// comparison never fails it.
        /// </summary>
        DateTime? _utcStart;
        DateTime? _utcLoad;
        DateTime? _utcEnd;
        Material _material;
        LoadGroup _loadGroup;
        LoadGroupII _loadGroup2;
        /// <summary>
        /// Validate requires load and dump positions with geofences; the start position is never
        /// validated but is still copied and named.
        /// </summary>
        GpsPosition _startPosition;
        GpsPosition _loadPosition;
        GpsPosition _dumpPosition;
        /// <summary>
        /// Bit flags; Validate rejects the tonnage whenever the EmptyCycle bit is set, whatever the
        /// tonnage value.
        /// </summary>
        TruckLoadCycleFlags _flags;

        string _notes;

        /// <summary>
        /// Optional override for Validate: when set, it alone decides the message and none of the
        /// built-in checks run. CopyTo does not copy it.
        /// </summary>
        Func<TruckLoadCycle, string, string> _validator;

        #endregion


        /// <summary>
        /// Returns an empty string when valid, otherwise the message of the first failing rule; an
        /// empty columnName runs all rules in the order Loader, Material, Tonnage, LoadPosition,
        /// DumpPosition, UtcLoad, UtcEnd, a named column runs only its own rule, and an unknown
        /// name returns empty.
        /// </summary>
        protected override string Validate(string columnName = "")
        {
            // The delegate receives this cycle and the column name unchanged, including an empty
            // one meaning all columns.
            if (_validator != null)
                return _validator(this, columnName);

            bool checkAll = string.IsNullOrEmpty(columnName);

            if (checkAll || columnName == "Loader")
            {
                // A missing loader is reported before Material is looked at, so an entity missing
                // both reports only the loader.
                if (Loader == null)
                    return "Loader not set";
            }

            if (checkAll || columnName == "Material")
            {
                if (Material == null)
                    return "Material not set";
            }

            // Worked cases: null, 0 or -5 fail, 1000 passes but 1000.1 fails, and 250 fails if the
            // EmptyCycle flag is set, because that bit makes the AND non-zero.
            if ( ((checkAll || columnName == "Tonnage") && 
                  (!Tonnage.HasValue || Tonnage.Value <= 0 || (Flags & TruckLoadCycleFlags.EmptyCycle) != 0 || Tonnage.Value > 1000)))
            {
                return "Tonnage is invalid";
            }

            if (checkAll || columnName == "LoadPosition")
            {
                // A position object without a geofence counts as unset, so both the position and
                // its Geofence must be non-null.
                if (LoadPosition == null || LoadPosition.Geofence == null)
                    return "Load geofence not set";
            }

            if (checkAll || columnName == "DumpPosition")
            {
                if (DumpPosition == null || DumpPosition.Geofence == null)
                    return "Dump geofence not set";
            }

            if (checkAll || columnName == "UtcLoad")
            {
                // A null UtcLoad becomes DateTime.MaxValue and a null UtcStart becomes MinValue,
                // so the rule only fires when both are set; for example start 08:10 and load 08:05
                // compares below zero and fails, while equal times pass.
                if ((UtcLoad ?? DateTime.MaxValue).CompareTo(UtcStart ?? DateTime.MinValue) < 0)
                    return "Load date is before start date";
            }

            if (checkAll || columnName == "UtcEnd")
            {
                // Same null handling as above, comparing end against load; start and end are never
                // compared directly, so a null load leaves them unchecked against each other.
                if ((UtcEnd ?? DateTime.MaxValue).CompareTo(UtcLoad ?? DateTime.MinValue) < 0)
                    return "End date is before load date";
            }

            // Empty means no selected rule failed.
            return string.Empty;
        }


        /// <summary>
        /// Assigns through the target's public setters, so the target raises PropertyChanged for
        /// each value that differs and reruns the Utc checks on the five timestamps; the target
        /// keeps its own Validator.
        /// </summary>
        public override void CopyTo(object target)
        {
            (target as TruckLoadCycle).IsEnabled = _isEnabled;
            (target as TruckLoadCycle).Device = _device;
            (target as TruckLoadCycle).Loader = _loader;
            (target as TruckLoadCycle).Tonnage = _tonnage;
            (target as TruckLoadCycle).TargetTons = _targetTons;
            (target as TruckLoadCycle).FuelUsed = _fuelUsed;
            (target as TruckLoadCycle).LoaderPasses = _loaderPasses;
            (target as TruckLoadCycle).GearChanges = _gearChanges;
            (target as TruckLoadCycle).LoadDuration = _loadDuration;
            (target as TruckLoadCycle).StoppedEmptyTime = _stoppedEmptyTime;
            (target as TruckLoadCycle).TravelEmptyTime = _travelEmptyTime;
            (target as TruckLoadCycle).TravelEmptyDistance = _travelEmptyDistance;
            (target as TruckLoadCycle).StoppedLoadedTime = _stoppedLoadedTime;
            (target as TruckLoadCycle).TravelLoadedTime = _travelLoadedTime;
            (target as TruckLoadCycle).TravelLoadedDistance = _travelLoadedDistance;
            (target as TruckLoadCycle).IdleTime = _idleTime;
            (target as TruckLoadCycle).QueueTime = _queueTime;
            (target as TruckLoadCycle).RunTime = _runTime;
            (target as TruckLoadCycle).UtcStart = _utcStart;
            (target as TruckLoadCycle).UtcLoad = _utcLoad;
            (target as TruckLoadCycle).UtcEnd = _utcEnd;
            (target as TruckLoadCycle).Material = _material;
            (target as TruckLoadCycle).LoadGroup = _loadGroup;
            (target as TruckLoadCycle).LoadGroup2 = _loadGroup2;
            (target as TruckLoadCycle).StartPosition = _startPosition;
            (target as TruckLoadCycle).LoadPosition = _loadPosition;
            (target as TruckLoadCycle).DumpPosition = _dumpPosition;
            (target as TruckLoadCycle).Flags = _flags;
            (target as TruckLoadCycle).Notes = _notes;
            (target as TruckLoadCycle).UtcLastModified = _utcLastModified;
            (target as TruckLoadCycle).UtcCreated = _utcCreated;

            base.CopyTo(target);
        }


        #region Public Properties

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                // Comparing first means assigning an equal value raises no PropertyChanged event;
                // every setter in this class follows this pattern.
                if (value != _isEnabled)
                {
                    _isEnabled = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("IsEnabled"));
                }
            }
        }

        public Device Device
        {
            get { return _device; }
            set
            {
                // Unit and the DeviceName and DeviceDescription helpers read through this object,
                // so replacing it changes all three, though only a Device notification is raised.
                if (value != _device)
                {
                    _device = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Device"));
                }
            }
        }

        public Device Loader
        {
            get { return _loader; }
            set
            {
                if (value != _loader)
                {
                    _loader = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Loader"));
                }
            }
        }

        public double? Tonnage
        {
            get { return _tonnage; }
            set
            {
                if (value != _tonnage)
                {
                    _tonnage = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Tonnage"));
                }
            }
        }

        /// <summary>
        /// Derived on read and never notified: tonnage divided by material density, for example 90
        /// / 1.8 = 50; null when there is no material, the density is zero or negative, or the
        /// tonnage is null, since lifted division on a null yields null.
        /// </summary>
        public double? Volume
        {
            get { return _material != null && _material.Density > 0 ? _tonnage / _material.Density : null; }
        }

        public double? TargetTons
        {
            get { return _targetTons; }
            set
            {
                if (value != _targetTons)
                {
                    _targetTons = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("TargetTons"));
                }
            }
        }

        public double? FuelUsed
        {
            get { return _fuelUsed; }
            set
            {
                if (value != _fuelUsed)
                {
                    _fuelUsed = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("FuelUsed"));
                }
            }
        }

        public int? LoaderPasses
        {
            get { return _loaderPasses; }
            set
            {
                if (value != _loaderPasses)
                {
                    _loaderPasses = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("LoaderPasses"));
                }
            }
        }

        public int? GearChanges
        {
            get { return _gearChanges; }
            set
            {
                if (value != _gearChanges)
                {
                    _gearChanges = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("GearChanges"));
                }
            }
        }


        public TimeSpan? LoadDuration
        {
            get { return _loadDuration; }
            set
            {
                if (value != _loadDuration)
                {
                    _loadDuration = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("LoadDuration"));
                }
            }
        }

        public DateTime? UtcStart
        {
            get { return _utcStart; }
            set
            {
                // Null clears the start time and is allowed; a value of Local or Unspecified kind
                // throws before the field changes.
                if (value.HasValue && value.Value.Kind != DateTimeKind.Utc)
                    throw new ArgumentException("DateTime kind must be Utc", "value");

                if (value != _utcStart)
                {
                    _utcStart = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("UtcStart"));
                }
            }
        }

        public DateTime? UtcLoad
        {
            get { return _utcLoad; }
            set
            {
                if (value.HasValue && value.Value.Kind != DateTimeKind.Utc)
                    throw new ArgumentException("DateTime kind must be Utc", "value");

                if (value != _utcLoad)
                {
                    _utcLoad = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("UtcLoad"));
                }
            }
        }
        
        public DateTime? UtcEnd
        {
            get { return _utcEnd; }
            set
            {
                if (value.HasValue && value.Value.Kind != DateTimeKind.Utc)
                    throw new ArgumentException("DateTime kind must be Utc", "value");

                if (value != _utcEnd)
                {
                    _utcEnd = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("UtcEnd"));
                }
            }
        }

        /// <summary>
        /// Changing the material also changes Volume, which raises no event of its own.
        /// </summary>
        public Material Material
        {
            get { return _material; }
            set
            {
                if (value != _material)
                {
                    _material = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Material"));
                }
            }
        }

        public LoadGroup LoadGroup
        {
            get { return _loadGroup; }
            set
            {
                if (value != _loadGroup)
                {
                    _loadGroup = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("LoadGroup"));
                }
            }
        }

        public LoadGroupII LoadGroup2
        {
            get { return _loadGroup2; }
            set
            {
                if (value != _loadGroup2)
                {
                    _loadGroup2 = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("LoadGroup2"));
                }
            }
        }    

        public GpsPosition StartPosition
        {
            get { return _startPosition; }
            set
            {
                if (value != _startPosition)
                {
                    _startPosition = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("StartPosition"));
                }
            }
        }

        /// <summary>
        /// Validate requires this position and its Geofence; HasBoundingBox and BoundingBox read
        /// its location.
        /// </summary>
        public GpsPosition LoadPosition
        {
            get { return _loadPosition; }
            set
            {
                if (value != _loadPosition)
                {
                    _loadPosition = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("LoadPosition"));
                }
            }
        }

        public GpsPosition DumpPosition
        {
            get { return _dumpPosition; }
            set
            {
                if (value != _dumpPosition)
                {
                    _dumpPosition = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("DumpPosition"));
                }
            }
        }

        // Names of the related entities: the load-cycle editor's grouping and sorting keys (LoadManager).
        public string DeviceName => Device?.Name;
        public string LoaderName => Loader?.Name;
        public string MaterialName => Material?.Name;
        public string DeviceDescription => Device?.Description;
        public string LoaderDescription => Loader?.Description;
        /// <summary>
        /// Each position helper yields null if either the position or its geofence is missing.
        /// </summary>
        public string StartPositionName => StartPosition?.Geofence?.Name;
        public string LoadPositionName => LoadPosition?.Geofence?.Name;
        public string DumpPositionName => DumpPosition?.Geofence?.Name;
        public string LoadGroupName => LoadGroup?.Name;

        public string Notes
        {
            get { return _notes; }
            set
            {
                if (value != _notes)
                {
                    _notes = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Notes"));
                }
            }
        }

        public TruckLoadCycleFlags Flags
        {
            get { return _flags; }
            set
            {
                if (value != _flags)
                {
                    _flags = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Flags"));
                }
            }
        }

        public TimeSpan? StoppedEmptyTime
        {
            get { return _stoppedEmptyTime; }
            set
            {
                if (value != _stoppedEmptyTime)
                {
                    _stoppedEmptyTime = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("StoppedEmptyTime"));
                }
            }
        }

        public TimeSpan? TravelEmptyTime
        {
            get { return _travelEmptyTime; }
            set
            {
                if (value != _travelEmptyTime)
                {
                    _travelEmptyTime = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("TravelEmptyTime"));
                }
            }
        }

        public double? TravelEmptyDistance
        {
            get { return _travelEmptyDistance; }
            set
            {
                if (value != _travelEmptyDistance)
                {
                    _travelEmptyDistance = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("TravelEmptyDistance"));
                }
            }
        }

        public TimeSpan? StoppedLoadedTime
        {
            get { return _stoppedLoadedTime; }
            set
            {
                if (value != _stoppedLoadedTime)
                {
                    _stoppedLoadedTime = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("StoppedLoadedTime"));
                }
            }
        }

        public TimeSpan? TravelLoadedTime
        {
            get { return _travelLoadedTime; }
            set
            {
                if (value != _travelLoadedTime)
                {
                    _travelLoadedTime = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("TravelLoadedTime"));
                }
            }
        }

        public double? TravelLoadedDistance
        {
            get { return _travelLoadedDistance; }
            set
            {
                if (value != _travelLoadedDistance)
                {
                    _travelLoadedDistance = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("TravelLoadedDistance"));
                }
            }
        }

        public TimeSpan? IdleTime
        {
            get { return _idleTime; }
            set
            {
                if (value != _idleTime)
                {
                    _idleTime = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("IdleTime"));
                }
            }
        }

        public TimeSpan? QueueTime
        {
            get { return _queueTime; }
            set
            {
                if (value != _queueTime)
                {
                    _queueTime = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("QueueTime"));
                }
            }
        }

        public TimeSpan? RunTime
        {
            get { return _runTime; }
            set
            {
                if (value != _runTime)
                {
                    _runTime = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("RunTime"));
                }
            }
        }


        public DateTime UtcLastModified
        {
            get { return _utcLastModified; }
            set
            {
                // Unlike the nullable start, load and end times, this value cannot be cleared and
                // must be Utc kind.
                if (value.Kind != DateTimeKind.Utc)
                    throw new ArgumentException("DateTime kind must be Utc", "value");

                if (value != _utcLastModified)
                {
                    _utcLastModified = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("UtcLastModified"));
                }
            }
        }

        public DateTime UtcCreated
        {
            get { return _utcCreated; }
            set
            {
                if (value.Kind != DateTimeKind.Utc)
                    throw new ArgumentException("DateTime kind must be Utc", "value");

                if (value != _utcCreated)
                {
                    _utcCreated = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("UtcCreated"));
                }
            }
        }

        /// <summary>
        /// Zero when there is no end time, otherwise UtcCreated minus UtcEnd passed through
        /// ClampPositiveAndTruncateToSeconds; for example end 10:00:00 and created 10:00:05.7 gives
        /// a raw difference of 5.7 seconds before that call.
        /// </summary>
        public TimeSpan Latency
        {
            get
            {
                if (!_utcEnd.HasValue)
                    return TimeSpan.Zero;

                return ClampPositiveAndTruncateToSeconds(_utcCreated - _utcEnd.Value);
            }
        }

        /// <summary>
        /// Setting it changes how Validate behaves from then on; it is announced through
        /// PropertyChanged like the data fields.
        /// </summary>
        public Func<TruckLoadCycle, string, string> Validator
        {
            get { return _validator; }

            set
            {
                if (value != _validator)
                {
                    _validator = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Validator"));
                }
            }
        }

        #endregion


     
        #region IHaveBoundingBox Implementation
        
        /// <summary>
        /// True only when both the load and the dump position have a location in
        /// Root.Instance.ActiveSite.Srs, which is read again on every call.
        /// </summary>
        public bool HasBoundingBox
        {
            get { return LoadPosition != null && LoadPosition.HasLocation(Root.Instance.ActiveSite.Srs) && DumpPosition != null && DumpPosition.HasLocation(Root.Instance.ActiveSite.Srs); }
        }

        /// <summary>
        /// Built fresh on each read from an empty box, so it follows the current positions and
        /// active site; it may hold a single point when only one position has a location, even
        /// though HasBoundingBox is then false.
        /// </summary>
        public BoundingBox BoundingBox
        {
            get
            {
                BoundingBox bb = new BoundingBox();

                // The location is cast to Point for Union; the cast throws if GetLocation returns
                // another type.
                if (LoadPosition != null && LoadPosition.HasLocation(Root.Instance.ActiveSite.Srs))
                    bb.Union((Point)LoadPosition.GetLocation(Root.Instance.ActiveSite.Srs));

                if (DumpPosition != null && DumpPosition.HasLocation(Root.Instance.ActiveSite.Srs))
                    bb.Union((Point)DumpPosition.GetLocation(Root.Instance.ActiveSite.Srs));

                return bb;
            }
        }

        /// <summary>
        /// Reads straight from Device, so Device must be set before Unit is read.
        /// </summary>
        public Unit Unit
        {
            get { return Device.Unit; }
        }

        #endregion
    }


  
}
