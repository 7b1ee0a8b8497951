/*
 * A unit is a machine (or person, plant, structure) of a site. Its position is in the site's spatial
 * reference system; GetLocation converts it to another one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace valtaZo.Sylar.Infrastructure
{
    /// <summary>
    /// Each setter raises PropertyChanged only on a real change. IsSelected and Position then also
    /// raise their own events, after PropertyChanged.
    /// </summary>
    public class Unit : INotifyPropertyChanged, ISelectable, IHaveSpatialLocation
    {
        private string _name;
        private Site _site;
        private bool _isSelected;
        private bool _showRelatedData = true;
        private bool _isActiveInTimeSpan = true;
        /// <summary>
        /// Null means no fix yet, and GetLocation then returns Unset.
        /// </summary>
        private Position? _position;
        private uint _deviceCategory;
        private byte _deviceModel;
        private byte _deviceVendorId;

        public string Name { get => _name; set => Set(ref _name, value); }
        public Site Site { get => _site; set => Set(ref _site, value); }
        public bool ShowRelatedData { get => _showRelatedData; set => Set(ref _showRelatedData, value); }
        public bool IsActiveInTimeSpan { get => _isActiveInTimeSpan; set => Set(ref _isActiveInTimeSpan, value); }

        /// <summary>
        /// The category the server gives the device; the values of <see cref="Infrastructure.DeviceCategory"/>.
        /// </summary>
        public uint DeviceCategory { get => _deviceCategory; set => Set(ref _deviceCategory, value); }
        public byte DeviceModel { get => _deviceModel; set => Set(ref _deviceModel, value); }
        public byte DeviceVendorId { get => _deviceVendorId; set => Set(ref _deviceVendorId, value); }

        public bool IsSelected
        {
            get => _isSelected;
            // IsSelectedChanged fires only when Set reports a change, so selecting an already
            // selected unit raises nothing.
            set { if (Set(ref _isSelected, value)) IsSelectedChanged?.Invoke(this, EventArgs.Empty); }
        }

        public Position? Position
        {
            get => _position;
            // Position? compares by the struct's field values, so assigning an identical fix
            // raises neither PropertyChanged nor PositionChanged.
            set { if (Set(ref _position, value)) PositionChanged?.Invoke(this, EventArgs.Empty); }
        }

        /// <summary>
        /// Runs the full GetLocation, including any coordinate conversion, just to test whether a
        /// result exists.
        /// </summary>
        public bool HasLocation(SpatialReferenceSystemInfo srs) => GetLocation(srs) != SpatialLocation.Unset;

        /// <summary>
        /// The position in <paramref name="srs"/>, or <see cref="SpatialLocation.Unset"/> without a position or conversion.
        /// </summary>
        public SpatialLocation GetLocation(SpatialReferenceSystemInfo srs)
        {
            var siteSrs = _site?.Srs;
            // With no position, no site, no site system or no target system, there is nothing to
            // place or convert.
            if (!_position.HasValue || siteSrs == null || srs == null)
                return SpatialLocation.Unset;
            // Height becomes Z; heading, track, speed and time are not carried into the location.
            var location = new SpatialLocation(_position.Value.Easting, _position.Value.Northing, _position.Value.Height, siteSrs);
            // SpatialReferenceSystemInfo defines no equality of its own, so this compares
            // references. A different instance that describes the same system still goes through
            // the transform service.
            if (srs == siteSrs)
                return location;
            // Both a missing transform service and a false TryConvert give Unset, so callers see
            // no difference between the two.
            return siteSrs.CoordinateTransformService != null && siteSrs.CoordinateTransformService.TryConvert(location, srs, out var result)
                ? result
                : SpatialLocation.Unset;
        }

        public override string ToString() => Name;

        public event EventHandler IsSelectedChanged;
        public event EventHandler PositionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        private bool Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            // Returning false here is what lets IsSelected and Position skip their extra events.
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            return true;
        }
    }

    public class UnitCollection : ObservableCollection<Unit>
    {
    }

    /// <summary>
    /// A unit's position fix: easting, northing and height in the site's system, heading and track in
    /// degrees, speed, and the time of the fix.
    /// </summary>
    public struct Position
    {
        public Position(double easting, double northing, double height, double heading, double track, double speed, DateTime utcTimestamp)
        {
            Easting = easting;
            Northing = northing;
            Height = height;
            Heading = heading;
            Track = track;
            Speed = speed;
            UtcTimestamp = utcTimestamp;
        }

        public double Easting { get; set; }
        public double Northing { get; set; }
        public double Height { get; set; }
        public double Heading { get; set; }
        public double Track { get; set; }
        public double Speed { get; set; }
        public DateTime UtcTimestamp { get; set; }

        /// <summary>
        /// Drops the height, as the SpatialLocation to Point conversion drops Z.
        /// </summary>
        public Point ToPoint() => new Point(Easting, Northing);
    }
}
