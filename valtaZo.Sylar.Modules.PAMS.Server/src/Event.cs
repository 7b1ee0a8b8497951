/*
 * Represents a device event as a notifying entity. Each setter raises PropertyChanged only when
 * the value actually changes, and the UTC setters throw ArgumentException for any DateTime whose
 * Kind is not Utc. CopyTo copies every field onto another Event through those setters, so the
 * target notifies only for the values that differ. Its location comes from StartPosition, its
 * bounding box from the start and end positions in the active site's spatial reference system, and
 * its unit from Device.
 */
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class Event : EntityBase, IHaveSpatialLocation, IHaveBoundingBox, IHaveTimeSpan, IHaveUnit
    {
        private Device _device;
        private int _vendorId;
        private byte _severity;
        private bool _isActive;
        private DateTime? _utcStart;
        private DateTime? _utcEnd;
        /// <summary>
        /// Starts at EntityBase.UtcMinValue because the property is non-nullable and its setter
        /// demands a Utc value.
        /// </summary>
        private DateTime _utcLastModified = EntityBase.UtcMinValue;
        private double? _value;
        private GpsPosition _startPosition;
        private GpsPosition _endPosition;
        private EventCodeInfo _eventCodeInfo;
        private DateTime? _utcAcknowledgedDate;

        /// <summary>
        /// override this method to react to a changed value
        /// </summary>
        protected virtual void OnValueChanged()
        {
        }
        /// <summary>
        /// Assigning through the public setters, not the fields, runs the UTC checks on the target
        /// and raises notifications only for the values that changed.
        /// </summary>
        public override void CopyTo(object target)
        {
            base.CopyTo(target);
            (target as Event).Device = _device;
            (target as Event).VendorId = _vendorId;
            (target as Event).Severity = _severity;
            (target as Event).IsActive = _isActive;
            (target as Event).UtcStart = _utcStart;
            (target as Event).UtcEnd = _utcEnd;
            (target as Event).Value = _value;
            (target as Event).StartPosition = _startPosition;
            (target as Event).EndPosition = _endPosition;
            (target as Event).EventCodeInfo = _eventCodeInfo;
            (target as Event).UtcLastModified = _utcLastModified;
            (target as Event).UtcAcknowledgedDate = _utcAcknowledgedDate;
        }

        public Device Device
        {
            get { return _device; }
            set
            {
                // Skipping equal assignments keeps repeated polling updates from firing change
                // events that carry no new value.
                if (value != _device)
                {
                    _device = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Device"));
                }
            }
        }

        public int VendorId
        {
            get { return _vendorId; }
            set
            {
                if (value != _vendorId)
                {
                    _vendorId = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("VendorId"));
                }
            }
        }

        public EventCodeInfo EventCodeInfo
        {
            get { return _eventCodeInfo; }
            set
            {
                if (value != _eventCodeInfo)
                {
                    _eventCodeInfo = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("EventCodeInfo"));
                }
            }
        }

        public byte Severity
        {
            get { return _severity; }
            set
            {
                if (value != _severity)
                {
                    _severity = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Severity"));
                }
            }
        }

        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (value != _isActive)
                {
                    _isActive = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("IsActive"));
                }
            }
        }

        public DateTime? UtcStart 
        {
            get { return _utcStart; }
            set
            {
                // Null is allowed. DateTime equality compares ticks only, so the Kind check has to
                // come first, or a non-Utc value with the same ticks would pass silently as
                // unchanged.
                if (value.HasValue && value.Value.Kind != DateTimeKind.Utc)
                {
                    throw new ArgumentException("DateTime kind must be Utc", "value");
                }
                // Nullable Equals treats two nulls as equal and null against a value as unequal,
                // so clearing a set start does raise a notification.
                if (!value.Equals(_utcStart))
                {
                    _utcStart = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("UtcStart"));
                }
            }
        }

        public DateTime? UtcEnd
        {
            get { return _utcEnd; }
            set
            {
                if (value.HasValue && value.Value.Kind != DateTimeKind.Utc)
                {
                    throw new ArgumentException("DateTime kind must be Utc", "value");
                }
                if (!value.Equals(_utcEnd))
                {
                    _utcEnd = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("UtcEnd"));
                }
            }
        }

        public double? Value
        {
            get { return _value; }
            set
            {
                if (!value.Equals(_value))
                {
                    _value = value;
                    // OnValueChanged runs before PropertyChanged, so a subclass can update its own
                    // state before listeners react to Value.
                    OnValueChanged(); // see method for more info
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Value"));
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
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("StartPosition"));
                }
            }
        }

        public GpsPosition EndPosition
        {
            get { return _endPosition; }
            set
            {
                if (value != _endPosition)
                {
                    _endPosition = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("EndPosition"));
                }
            }
        }

        public DateTime UtcLastModified
        {
            get { return _utcLastModified; }
            set
            {
                if (value.Kind != System.DateTimeKind.Utc)
                {
                    throw new System.ArgumentException("DateTime kind must be Utc", "value");
                }
                if (!value.Equals(_utcLastModified))
                {
                    _utcLastModified = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("UtcLastModified"));
                }
            }
        }

        public DateTime? UtcAcknowledgedDate
        {
            get { return _utcAcknowledgedDate; }
            set
            {
                if (value.HasValue && value.Value.Kind != DateTimeKind.Utc)
                {
                    throw new ArgumentException("DateTime kind must be Utc", "value");
                }
                if (!value.Equals(_utcAcknowledgedDate))
                {
                    _utcAcknowledgedDate = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("UtcAcknowledgedDate"));
                    // IsAcknowledged is derived from this date, so its change is announced here as
                    // well.
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("IsAcknowledged"));
                }
            }
        }
        
        public bool IsAcknowledged
        {
            get
            {
                return _utcAcknowledgedDate != null;
            }
        }
        public bool HasLocation(SpatialReferenceSystemInfo srs)
        {
            // A null StartPosition yields false; call this before GetLocation, which dereferences
            // StartPosition without a check.
            return StartPosition!=null && StartPosition.HasLocation(srs);
        }

        public SpatialLocation GetLocation(SpatialReferenceSystemInfo srs)
        {
            return StartPosition.GetLocation(srs);
        }

        public bool HasBoundingBox
        {
            get
            {
                // Both positions must resolve in the active site's reference system, taken from
                // Root.Instance rather than from a parameter.
                return
                StartPosition != null && StartPosition.HasLocation(Infrastructure.Root.Instance.ActiveSite.Srs) && 
                EndPosition != null && EndPosition.HasLocation(Infrastructure.Root.Instance.ActiveSite.Srs);
               
            }
        }

        public BoundingBox BoundingBox
        {
            get
            {
                // Unions whichever positions resolve. With only the start position located, the
                // box covers that single point; with neither, the freshly constructed box is
                // returned.
                BoundingBox bbox = new BoundingBox();

                if (StartPosition != null && StartPosition.HasLocation(Infrastructure.Root.Instance.ActiveSite.Srs) )
                {
                    SpatialLocation l = StartPosition.GetLocation(Infrastructure.Root.Instance.ActiveSite.Srs);
                    bbox.Union(l.X, l.Y);
                }
                if (EndPosition != null && EndPosition.HasLocation(Infrastructure.Root.Instance.ActiveSite.Srs))
                {
                    SpatialLocation l = EndPosition.GetLocation(Infrastructure.Root.Instance.ActiveSite.Srs);
                    bbox.Union(l.X, l.Y);
                }
                return bbox;
            }
        }

        public Unit Unit
        {
            // Requires Device to be set.
            get { return this.Device.Unit; }
        }
    }
}
