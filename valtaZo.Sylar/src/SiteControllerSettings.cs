/*
 * Serializable, change-notifying set of per-site general settings: time zone, spatial reference
 * id, affine transformation parameters (yaw, scales, offsets), local name, geoid height, bounding
 * box and the ids of the display units. Every property setter goes through Set, which stores the
 * value and raises PropertyChanged only when the new value differs from the stored one.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar
{
    /// <summary>
    /// The general settings of a site (file "SiteController" of the site), read by SiteController and edited on the
    /// General tab of the site settings.
    /// </summary>
    [Serializable]
    public class SiteControllerSettings : INotifyPropertyChanged
    {
        private string _timeZoneId;
        private long _srid;
        private bool _useAffineTransformation;
        private double _yawAngle;
        /// <summary>
        /// Scales start at 1, not 0, so with yaw and offsets at 0 the affine parameters of a new
        /// instance describe no change.
        /// </summary>
        private double _scaleX = 1;
        private double _scaleY = 1;
        private double _offsetX;
        private double _offsetY;
        private string _localName;
        private double _geoidHeight;
        /// <summary>
        /// Created up front so a new instance has a non-null BoundingBox; the setter still accepts
        /// any value, null included.
        /// </summary>
        private BoundingBox _boundingBox = new BoundingBox();
        private string _unitOfMassId;
        private string _unitOfMassRateId;
        private string _unitOfVolumeId;
        private string _unitOfLiquidVolumeId;
        private string _unitOfVolumetricRateId;
        private string _unitOfDensityId;
        private string _unitOfSpeedId;
        private string _unitOfTemperatureId;
        private string _unitOfPressureId;
        private string _unitOfProductionId;

        public string TimeZoneId { get => _timeZoneId; set => Set(ref _timeZoneId, value); }
        public long Srid { get => _srid; set => Set(ref _srid, value); }
        public bool UseAffineTransformation { get => _useAffineTransformation; set => Set(ref _useAffineTransformation, value); }
        public double YawAngle { get => _yawAngle; set => Set(ref _yawAngle, value); }
        public double ScaleX { get => _scaleX; set => Set(ref _scaleX, value); }
        public double ScaleY { get => _scaleY; set => Set(ref _scaleY, value); }
        public double OffsetX { get => _offsetX; set => Set(ref _offsetX, value); }
        public double OffsetY { get => _offsetY; set => Set(ref _offsetY, value); }
        public string LocalName { get => _localName; set => Set(ref _localName, value); }
        public double GeoidHeight { get => _geoidHeight; set => Set(ref _geoidHeight, value); }
        public BoundingBox BoundingBox { get => _boundingBox; set => Set(ref _boundingBox, value); }
        public string UnitOfMassId { get => _unitOfMassId; set => Set(ref _unitOfMassId, value); }
        public string UnitOfMassRateId { get => _unitOfMassRateId; set => Set(ref _unitOfMassRateId, value); }
        public string UnitOfVolumeId { get => _unitOfVolumeId; set => Set(ref _unitOfVolumeId, value); }
        public string UnitOfLiquidVolumeId { get => _unitOfLiquidVolumeId; set => Set(ref _unitOfLiquidVolumeId, value); }
        public string UnitOfVolumetricRateId { get => _unitOfVolumetricRateId; set => Set(ref _unitOfVolumetricRateId, value); }
        public string UnitOfDensityId { get => _unitOfDensityId; set => Set(ref _unitOfDensityId, value); }
        public string UnitOfSpeedId { get => _unitOfSpeedId; set => Set(ref _unitOfSpeedId, value); }
        public string UnitOfTemperatureId { get => _unitOfTemperatureId; set => Set(ref _unitOfTemperatureId, value); }
        public string UnitOfPressureId { get => _unitOfPressureId; set => Set(ref _unitOfPressureId, value); }
        public string UnitOfProductionId { get => _unitOfProductionId; set => Set(ref _unitOfProductionId, value); }

        /// <summary>
        /// Kept out of serialization so subscribers are not written with the settings; after binary
        /// deserialization the event has no handlers.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Compares with object.Equals, so doubles and longs compare by value and BoundingBox by
        /// its own Equals. Example: on a new instance, setting ScaleX to 1 raises nothing, while
        /// setting 2 stores it and raises PropertyChanged named "ScaleX" through CallerMemberName.
        /// </summary>
        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value))
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
