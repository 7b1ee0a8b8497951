/*
 * A mine site: its name, spatial reference system, time zone, bounding box, geoid height, the units
 * of measure chosen for it and its units (machines).
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace valtaZo.Sylar.Infrastructure
{
    public class Site : INotifyPropertyChanged, IHaveBoundingBox, IHaveSpatialReferenceSystem
    {
        private string _name;
        private SpatialReferenceSystemInfo _srs;
        /// <summary>
        /// Starts as the machine's local zone, which is also what Root.ActiveTimeZone uses when no
        /// site is active.
        /// </summary>
        private TimeZoneInfo _timeZone = TimeZoneInfo.Local;
        private BoundingBox _boundingBox;
        private double _geoidHeight;
        /// <summary>
        /// These unit defaults hold until settings replace them, and every setter notifies only on
        /// a real change.
        /// </summary>
        private UnitOfMassInfo _unitOfMass = UnitOfMassInfo.MetricTon;
        private UnitOfMassRateInfo _unitOfMassRate = UnitOfMassRateInfo.MetricTonsPerHour;
        private UnitOfVolumeInfo _unitOfVolume = UnitOfVolumeInfo.BankCubicMeter;
        private UnitOfVolumeInfo _unitOfLiquidVolume = UnitOfVolumeInfo.Liter;
        private UnitOfVolumetricRateInfo _unitOfVolumetricRate = UnitOfVolumetricRateInfo.BankCubicMetersPerHour;
        private UnitOfDensityInfo _unitOfDensity = UnitOfDensityInfo.MetricTonsPerCubicMeter;
        private UnitOfSpeedInfo _unitOfSpeed = UnitOfSpeedInfo.KilometersPerHour;
        private UnitOfTemperatureInfo _unitOfTemperature = UnitOfTemperatureInfo.Celsius;
        private UnitOfPressureInfo _unitOfPressure = UnitOfPressureInfo.KiloPascal;
        private UnitOfProductionInfo _unitOfProduction = UnitOfProductionInfo.Mass;

        /// <summary>
        /// The collection is read-only as a property, so units are added to it, as
        /// FindUnitOrCreateNew does, rather than replaced.
        /// </summary>
        public UnitCollection Units { get; } = new UnitCollection();

        public string Name { get => _name; set => Set(ref _name, value); }
        public SpatialReferenceSystemInfo Srs { get => _srs; set => Set(ref _srs, value); }
        public TimeZoneInfo TimeZone { get => _timeZone; set => Set(ref _timeZone, value); }
        public double GeoidHeight { get => _geoidHeight; set => Set(ref _geoidHeight, value); }

        public BoundingBox BoundingBox
        {
            get => _boundingBox;
            // HasBoundingBox is notified only when Set reports a new value. Changing the existing
            // box object in place raises nothing.
            set { if (Set(ref _boundingBox, value)) OnPropertyChanged(nameof(HasBoundingBox)); }
        }

        /// <summary>
        /// A null box and an uninitialized box both count as no bounding box.
        /// </summary>
        public bool HasBoundingBox => _boundingBox != null && _boundingBox.IsInitialized;

        public UnitOfMassInfo UnitOfMass { get => _unitOfMass; set => Set(ref _unitOfMass, value); }
        public UnitOfMassRateInfo UnitOfMassRate { get => _unitOfMassRate; set => Set(ref _unitOfMassRate, value); }
        public UnitOfVolumeInfo UnitOfVolume { get => _unitOfVolume; set => Set(ref _unitOfVolume, value); }
        public UnitOfVolumeInfo UnitOfLiquidVolume { get => _unitOfLiquidVolume; set => Set(ref _unitOfLiquidVolume, value); }
        public UnitOfVolumetricRateInfo UnitOfVolumetricRate { get => _unitOfVolumetricRate; set => Set(ref _unitOfVolumetricRate, value); }
        public UnitOfDensityInfo UnitOfDensity { get => _unitOfDensity; set => Set(ref _unitOfDensity, value); }
        public UnitOfSpeedInfo UnitOfSpeed { get => _unitOfSpeed; set => Set(ref _unitOfSpeed, value); }
        public UnitOfTemperatureInfo UnitOfTemperature { get => _unitOfTemperature; set => Set(ref _unitOfTemperature, value); }
        public UnitOfPressureInfo UnitOfPressure { get => _unitOfPressure; set => Set(ref _unitOfPressure, value); }
        public UnitOfProductionInfo UnitOfProduction { get => _unitOfProduction; set => Set(ref _unitOfProduction, value); }

        /// <summary>
        /// The rate unit that production rates are shown in: mass or volumetric, after the unit of production.
        /// </summary>
        public UnitOfMeasureInfoBase UnitOfProductionRateMeasurement =>
            _unitOfProduction == UnitOfProductionInfo.Volume ? (UnitOfMeasureInfoBase)_unitOfVolumetricRate : _unitOfMassRate;

        /// <summary>
        /// Returns the unit with the name, or adds a new one (made by <paramref name="create"/> if given), named and tied to this site.
        /// </summary>
        public Unit FindUnitOrCreateNew(string name, Func<Unit> create = null)
        {
            // The name match is exact and case-sensitive, and with duplicate names the first unit
            // found wins.
            var unit = Units.FirstOrDefault(u => u.Name == name);
            if (unit == null)
            {
                // If the factory returns null, a plain Unit is made. Name and Site are always
                // overwritten, even if the factory set them.
                unit = create?.Invoke() ?? new Unit();
                unit.Name = name;
                unit.Site = this;
                // Only a newly created unit is added, so repeated calls with the same name return
                // the same object.
                Units.Add(unit);
            }
            return unit;
        }

        /// <summary>
        /// The box around the positions of the site's units; not initialized when no unit has a position.
        /// </summary>
        public static BoundingBox CalculateUnitBoundingBox(Site site)
        {
            // The box starts uninitialized and stays so if no unit has a position, which
            // HasBoundingBox would report as none. Units without a position are skipped.
            var box = new BoundingBox();
            // For example, units at easting/northing (100, 200) and (300, 50) give a box spanning
            // eastings 100 to 300 and northings 50 to 200.
            foreach (var unit in site.Units.Where(u => u.Position.HasValue))
                box.Union(unit.Position.Value.Easting, unit.Position.Value.Northing);
            return box;
        }

        /// <summary>
        /// Lists show the site by name; an unnamed site yields null.
        /// </summary>
        public override string ToString() => Name;

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        /// <summary>
        /// CallerMemberName supplies the calling property's name for the notification. The bool
        /// result lets setters such as BoundingBox raise dependent notifications only after a real
        /// change.
        /// </summary>
        private bool Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(name);
            return true;
        }
    }
}
