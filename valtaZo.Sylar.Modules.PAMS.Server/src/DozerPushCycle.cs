/*
 * Holds the record of one dozer push cycle and exposes it for data binding and spatial display.
 * The record covers the device and material, work and idle time, fuel, distances, average angles,
 * volume, four UTC timestamps with four GPS positions, flags, enabled state and audit times. Each
 * property setter compares the new value with its backing field and raises PropertyChanged only
 * when it differs; timestamp setters reject any DateTime whose Kind is not Utc. CopyTo pushes
 * every field through the target's setters before calling the base copy. Location comes from the
 * start position, and the bounding box from the start and end positions in the active site's
 * reference system.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Media3D;

using IVLV = valtaZo.Sylar.Infrastructure;
using NETL = System.Linq;
using PAMS = valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    /// <summary>
    /// The spatial interfaces are met only through the start and end positions, and the unit
    /// through the device.
    /// </summary>
    public class DozerPushCycle : EntityBase, IVLV.IHaveSpatialLocation, IVLV.IHaveBoundingBox, IVLV.IHaveTimeSpan, IVLV.IHaveUnit
    {
        /// <summary>
        /// The backing fields are public, so writing one directly skips both the change
        /// notification and the Utc check that the matching property setter applies.
        /// </summary>
        public Device _device = null;
        public Material _material = null;
        public TimeSpan? _workDuration = null;
        public TimeSpan? _idleDuration = null;
        public float? _fuelUsed = null;
        public float? _gpsDistanceTravelled = null;
        public float? _trackDistanceTravelled = null;
        public float? _averageRollAngle = null;
        public float? _averagePitchAngle = null;
        public float? _volumePushed = null;
        public DateTime? _utcStartDate = null;
        public DateTime? _utcPushStartDate = null;
        public DateTime? _utcPushEndDate = null;
        public DateTime? _utcEndDate = null;
        public GpsPosition _startPosition = null;
        public GpsPosition _pushStartPosition = null;
        public GpsPosition _pushEndPosition = null;
        public GpsPosition _endPosition = null;
        /// <summary>
        /// Left at the enum's default value until Flags is assigned.
        /// </summary>
        public valtaZo.PAMS.DataAccess.DozerPushCycleFlags _flags;
        public bool _isEnabled = false;
        /// <summary>
        /// Unlike the other backing fields this one is private, so outside code must go through
        /// UtcLastModified and its Utc check.
        /// </summary>
        private DateTime _utcLastModified = EntityBase.UtcMinValue;
        public DateTime _utcCreated = EntityBase.UtcMinValue;

        protected virtual void OnValueChanged()
        {            
        }

        /// <summary>
        /// The target must be a DozerPushCycle: with any other object the as-cast yields null and
        /// the first assignment throws NullReferenceException. Values go through the target's
        /// setters, so the target raises one PropertyChanged per value that actually differs and
        /// applies its own Utc checks.
        /// </summary>
        public override void CopyTo(object target)
        {
            (target as DozerPushCycle).Device = _device;
            (target as DozerPushCycle).Material = _material;
            (target as DozerPushCycle).WorkDuration = _workDuration;
            (target as DozerPushCycle).IdleDuration = _idleDuration;
            (target as DozerPushCycle).FuelUsed = _fuelUsed;
            (target as DozerPushCycle).GpsDistanceTravelled = _gpsDistanceTravelled;
            (target as DozerPushCycle).TrackDistanceTravelled = _trackDistanceTravelled;
            (target as DozerPushCycle).AverageRollAngle = _averageRollAngle;
            (target as DozerPushCycle).AveragePitchAngle = _averagePitchAngle;
            (target as DozerPushCycle).VolumePushed = _volumePushed;
            (target as DozerPushCycle).UtcStart = _utcStartDate;
            (target as DozerPushCycle).UtcPushStartDate = _utcPushStartDate;
            (target as DozerPushCycle).UtcPushEndDate = _utcPushEndDate;
            (target as DozerPushCycle).UtcEnd = _utcEndDate;
            (target as DozerPushCycle).StartPosition = _startPosition;
            (target as DozerPushCycle).PushStartPosition = _pushStartPosition;
            (target as DozerPushCycle).PushEndPosition = _pushEndPosition;
            (target as DozerPushCycle).EndPosition = _endPosition;
            (target as DozerPushCycle).Flags = _flags;
            (target as DozerPushCycle).IsEnabled = _isEnabled;
            (target as DozerPushCycle).UtcLastModified = _utcLastModified;
            (target as DozerPushCycle).UtcCreated = _utcCreated;
            // Copied after the subclass fields, so base-class state is written last.
            base.CopyTo(target);
        }

        /// <summary>
        /// Reference comparison: assigning a different Device instance raises PropertyChanged even
        /// if it holds equal data, while reassigning the same instance raises nothing.
        /// </summary>
        public Device Device { get => _device; set { if (!object.ReferenceEquals(value, _device)) { _device = value; OnPropertyChanged(new PropertyChangedEventArgs("Device")); } } }

        public Material Material { get => _material; set { if (!object.ReferenceEquals(value, _material)) { _material = value; OnPropertyChanged(new PropertyChangedEventArgs("Material")); } } }

        /// <summary>
        /// Lifted nullable comparison: null to null raises nothing, while null to a value (or the
        /// reverse) counts as a change.
        /// </summary>
        public TimeSpan? WorkDuration { get => _workDuration; set { if (value != _workDuration) { _workDuration = value; OnPropertyChanged(new PropertyChangedEventArgs("WorkDuration")); } } }

        public TimeSpan? IdleDuration { get => _idleDuration; set { if (value != _idleDuration) { _idleDuration = value; OnPropertyChanged(new PropertyChangedEventArgs("IdleDuration")); } } }

        /// <summary>
        /// Float comparison means a NaN never equals the stored NaN, so assigning NaN twice raises
        /// PropertyChanged both times.
        /// </summary>
        public float? FuelUsed { get => _fuelUsed; set { 
            if (value != _fuelUsed) { _fuelUsed = value; OnPropertyChanged(new PropertyChangedEventArgs("FuelUsed")); } } }

        public float? GpsDistanceTravelled { get => _gpsDistanceTravelled; set { if (value != _gpsDistanceTravelled) { _gpsDistanceTravelled = value; OnPropertyChanged(new PropertyChangedEventArgs("GpsDistanceTravelled")); } } }

        public float? TrackDistanceTravelled { get => _trackDistanceTravelled; set { if (value != _trackDistanceTravelled) { _trackDistanceTravelled = value; OnPropertyChanged(new PropertyChangedEventArgs("TrackDistanceTravelled")); } } }

        public float? AverageRollAngle { get => _averageRollAngle; set { if (value != _averageRollAngle) { _averageRollAngle = value; OnPropertyChanged(new PropertyChangedEventArgs("AverageRollAngle")); } } }

        public float? AveragePitchAngle { get => _averagePitchAngle; set { if (value != _averagePitchAngle) { _averagePitchAngle = value; OnPropertyChanged(new PropertyChangedEventArgs("AveragePitchAngle")); } } }

        public float? VolumePushed { get => _volumePushed; set { if (value != _volumePushed) { _volumePushed = value; OnPropertyChanged(new PropertyChangedEventArgs("VolumePushed")); } } }

        /// <summary>
        /// The Kind check runs before the equality test, so a Local or Unspecified value throws
        /// even when it names the same instant as the stored one. Null passes the check and clears
        /// the field.
        /// </summary>
        public DateTime? UtcStart { get => _utcStartDate; set { if (value.HasValue && value.Value.Kind != DateTimeKind.Utc) throw new ArgumentException("DateTime kind must be Utc", "value"); if (value != _utcStartDate) { _utcStartDate = value; OnPropertyChanged(new PropertyChangedEventArgs("UtcStart")); } } }

        public DateTime? UtcPushStartDate { get => _utcPushStartDate; set { if (value.HasValue && value.Value.Kind != DateTimeKind.Utc) throw new ArgumentException("DateTime kind must be Utc", "value"); if (value != _utcPushStartDate) { _utcPushStartDate = value; OnPropertyChanged(new PropertyChangedEventArgs("UtcPushStartDate")); } } }

        public DateTime? UtcPushEndDate { get => _utcPushEndDate; set { if (value.HasValue && value.Value.Kind != DateTimeKind.Utc) throw new ArgumentException("DateTime kind must be Utc", "value"); if (value != _utcPushEndDate) { _utcPushEndDate = value; OnPropertyChanged(new PropertyChangedEventArgs("UtcPushEndDate")); } } }

        public DateTime? UtcEnd { get => _utcEndDate; set { if (value.HasValue && value.Value.Kind != DateTimeKind.Utc) throw new ArgumentException("DateTime kind must be Utc", "value"); if (value != _utcEndDate) { _utcEndDate = value; OnPropertyChanged(new PropertyChangedEventArgs("UtcEnd")); } } }

        public GpsPosition StartPosition { get => _startPosition; set { if (!object.ReferenceEquals(value, _startPosition)) { _startPosition = value; OnPropertyChanged(new PropertyChangedEventArgs("StartPosition")); } } }

        public GpsPosition PushStartPosition { get => _pushStartPosition; set { if (!object.ReferenceEquals(value, _pushStartPosition)) { _pushStartPosition = value; OnPropertyChanged(new PropertyChangedEventArgs("PushStartPosition")); } } }

        public GpsPosition PushEndPosition { get => _pushEndPosition; set { if (!object.ReferenceEquals(value, _pushEndPosition)) { _pushEndPosition = value; OnPropertyChanged(new PropertyChangedEventArgs("PushEndPosition")); } } }

        public GpsPosition EndPosition { get => _endPosition; set { if (!object.ReferenceEquals(value, _endPosition)) { _endPosition = value; OnPropertyChanged(new PropertyChangedEventArgs("EndPosition")); } } }

        public valtaZo.PAMS.DataAccess.DozerPushCycleFlags Flags { get => _flags; set { if (value != _flags) { _flags = value; OnPropertyChanged(new PropertyChangedEventArgs("Flags")); } } }

        public bool IsEnabled { get => _isEnabled; set { if (value != _isEnabled) { _isEnabled = value; OnPropertyChanged(new PropertyChangedEventArgs("IsEnabled")); } } }

        /// <summary>
        /// Non-nullable, so every assignment must carry DateTimeKind.Utc, including the value
        /// copied across by CopyTo.
        /// </summary>
        public DateTime UtcLastModified { get => _utcLastModified; set { if (value.Kind != DateTimeKind.Utc) { throw new ArgumentException("DateTime kind must be Utc", "value"); } if (value != _utcLastModified) { _utcLastModified = value; OnPropertyChanged(new PropertyChangedEventArgs("UtcLastModified")); } } }

        /// <summary>
        /// Equals on DateTime compares ticks only, so this behaves like the != test in the other
        /// setters, and Kind is enforced solely by the preceding check.
        /// </summary>
        public DateTime UtcCreated { get => _utcCreated; set { if (value.Kind != DateTimeKind.Utc) { throw new ArgumentException("DateTime kind must be Utc", "value"); } if (!value.Equals(_utcCreated)) { _utcCreated = value; OnPropertyChanged(new PropertyChangedEventArgs("UtcCreated")); } } }

        public bool HasLocation(IVLV.SpatialReferenceSystemInfo srs)
        {
            // A null start position yields false rather than throwing, which makes this the guard
            // to call before GetLocation.
            return this.StartPosition != null && this.StartPosition.HasLocation(srs);
        }

        public IVLV.SpatialLocation GetLocation(IVLV.SpatialReferenceSystemInfo srs)
        {
            // No null check is made, so callers must confirm HasLocation with the same reference
            // system first.
            return this.StartPosition.GetLocation(srs);
        }

        public bool HasBoundingBox
        {
            get
            {
                // Both ends must resolve in the active site's reference system. A cycle with only
                // a start position reports false here even though BoundingBox would still return a
                // box around that single point.
                bool ret =
                    this.StartPosition != null && this.StartPosition.HasLocation(IVLV.Root.Instance.ActiveSite.Srs) 
                    && this.EndPosition != null && this.EndPosition.HasLocation(IVLV.Root.Instance.ActiveSite.Srs);
               
                return ret;
            }
        }

        public IVLV.BoundingBox BoundingBox
        {
            get
            {
                // Begins as a new box and grows by Union for each endpoint that resolves; the
                // push-start and push-end positions are never included.
                IVLV.BoundingBox ret = new IVLV.BoundingBox();

                if(this.StartPosition != null && this.StartPosition.HasLocation(IVLV.Root.Instance.ActiveSite.Srs))
                {
                    IVLV.SpatialLocation startPosition = this.StartPosition.GetLocation(IVLV.Root.Instance.ActiveSite.Srs);
                    // Only X and Y are folded in, so the box is two-dimensional.
                    ret.Union(startPosition.X, startPosition.Y);
                }
                
                if (this.EndPosition != null && this.EndPosition.HasLocation(IVLV.Root.Instance.ActiveSite.Srs))
                {
                    IVLV.SpatialLocation endPosition = this.EndPosition.GetLocation(IVLV.Root.Instance.ActiveSite.Srs);
                    // When only one endpoint resolves, the box encloses that single point.
                    ret.Union(endPosition.X, endPosition.Y);
                }
                
                return ret;
            }
        }

        /// <summary>
        /// Reads through Device without a null check, so Device must be set before Unit is read.
        /// </summary>
        public IVLV.Unit Unit { get => this.Device.Unit; }
    }
}
