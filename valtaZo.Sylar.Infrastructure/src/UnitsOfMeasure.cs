/*
 * Units of measure a site can choose. Each kind converts to and from one base unit (the first of its
 * list): base = value * scale + offset.
 */
using System.Collections.Generic;
using System.Linq;

namespace valtaZo.Sylar.Infrastructure
{
    /// <summary>
    /// Each unit holds a scale and offset to its kind's base unit. Convert goes from source to base
    /// to destination, so any two units of one kind convert without a pairwise table.
    /// </summary>
    public abstract class UnitOfMeasureInfoBase
    {
        private readonly double _scale;
        private readonly double _offset;

        protected UnitOfMeasureInfoBase(string id, string name, string abbreviation, double scale, double offset = 0)
        {
            Id = id;
            Name = name;
            Abbreviation = abbreviation;
            _scale = scale;
            _offset = offset;
        }

        public string Id { get; }
        public string Name { get; }
        public string Abbreviation { get; }

        /// <summary>
        /// Example: 212 °F gives 212 × 5/9 − 160/9 = 900/9 = 100 °C.
        /// </summary>
        public double ConvertToBaseUnit(double value) => value * _scale + _offset;

        /// <summary>
        /// Inverse of ConvertToBaseUnit. Example: 100 °C to kelvin gives (100 + 273.15) / 1 =
        /// 373.15 K. With a zero scale the double division would give infinity or NaN instead of
        /// throwing.
        /// </summary>
        public double ConvertFromBaseUnit(double value) => (value - _offset) / _scale;

        /// <summary>
        /// Example: 10 ST gives 10 × 0.90718474 = 9.0718474 t as the base value, then divided by 1
        /// gives 9.0718474 t. Nothing here checks that the two units are of the same kind.
        /// </summary>
        public static double Convert(double value, UnitOfMeasureInfoBase sourceUnit, UnitOfMeasureInfoBase destinationUnit) =>
            destinationUnit.ConvertFromBaseUnit(sourceUnit.ConvertToBaseUnit(value));

        /// <summary>
        /// When both arguments are of one unit class, this overload wins resolution. The cast to
        /// the base type makes the inner call bind to the non-generic overload; without it the call
        /// would bind back to this method and recurse.
        /// </summary>
        public static double Convert<T>(double value, T sourceUnit, T destinationUnit) where T : UnitOfMeasureInfoBase =>
            Convert(value, (UnitOfMeasureInfoBase)sourceUnit, destinationUnit);

        /// <summary>
        /// Ids compare with ordinal, case-sensitive equality, so "KPA" does not find kilopascal. An
        /// unknown or null id gives null, and the first match wins if ids repeat.
        /// </summary>
        protected static T Find<T>(IEnumerable<T> units, string id) where T : UnitOfMeasureInfoBase => units.FirstOrDefault(u => u.Id == id);

        public override string ToString() => Name;
    }

    public sealed class UnitOfMassInfo : UnitOfMeasureInfoBase
    {
        /// <summary>
        /// The private constructor limits each kind to the static instances declared in its class.
        /// </summary>
        private UnitOfMassInfo(string id, string name, string abbreviation, double scale) : base(id, name, abbreviation, scale) { }

        public static readonly UnitOfMassInfo MetricTon = new UnitOfMassInfo("t", "Metric ton", "t", 1);
        /// <summary>
        /// A kilogram is 0.001 of the metric-ton base, so 500 kg converts to 0.5 t.
        /// </summary>
        public static readonly UnitOfMassInfo Kilogram = new UnitOfMassInfo("kg", "Kilogram", "kg", 0.001);
        public static readonly UnitOfMassInfo ShortTon = new UnitOfMassInfo("st", "Short ton", "ST", 0.90718474);
        public static readonly UnitOfMassInfo LongTon = new UnitOfMassInfo("lt", "Long ton", "LT", 1.0160469088);
        /// <summary>
        /// Static initializers run in textual order. Each Units array must therefore follow the
        /// fields it lists, or it would hold nulls.
        /// </summary>
        private static readonly UnitOfMassInfo[] Units = { MetricTon, Kilogram, ShortTon, LongTon };

        /// <summary>
        /// Hands out the shared array itself, not a copy; its first entry is the base unit.
        /// </summary>
        public static IReadOnlyCollection<UnitOfMassInfo> GetUnits() => Units;
        public static UnitOfMassInfo FindUnitById(string id) => Find(Units, id);
    }

    public sealed class UnitOfMassRateInfo : UnitOfMeasureInfoBase
    {
        private UnitOfMassRateInfo(string id, string name, string abbreviation, double scale) : base(id, name, abbreviation, scale) { }

        public static readonly UnitOfMassRateInfo MetricTonsPerHour = new UnitOfMassRateInfo("t/h", "Metric tons per hour", "t/h", 1);
        /// <summary>
        /// Example: 100 ST/h gives 100 × 0.90718474 = 90.718474 t/h.
        /// </summary>
        public static readonly UnitOfMassRateInfo ShortTonsPerHour = new UnitOfMassRateInfo("st/h", "Short tons per hour", "ST/h", 0.90718474);
        public static readonly UnitOfMassRateInfo LongTonsPerHour = new UnitOfMassRateInfo("lt/h", "Long tons per hour", "LT/h", 1.0160469088);
        private static readonly UnitOfMassRateInfo[] Units = { MetricTonsPerHour, ShortTonsPerHour, LongTonsPerHour };

        public static IReadOnlyCollection<UnitOfMassRateInfo> GetUnits() => Units;
        public static UnitOfMassRateInfo FindUnitById(string id) => Find(Units, id);
    }

    public sealed class UnitOfVolumeInfo : UnitOfMeasureInfoBase
    {
        private UnitOfVolumeInfo(string id, string name, string abbreviation, double scale) : base(id, name, abbreviation, scale) { }

        public static readonly UnitOfVolumeInfo BankCubicMeter = new UnitOfVolumeInfo("bcm", "Bank cubic meter", "bcm", 1);
        /// <summary>
        /// Example: 2 bcy gives 2 × 0.764554857984 = 1.529109715968 bcm, and 1000 l make 1 bcm.
        /// </summary>
        public static readonly UnitOfVolumeInfo BankCubicYard = new UnitOfVolumeInfo("bcy", "Bank cubic yard", "bcy", 0.764554857984);
        public static readonly UnitOfVolumeInfo Liter = new UnitOfVolumeInfo("l", "Liter", "l", 0.001);
        public static readonly UnitOfVolumeInfo UsGallon = new UnitOfVolumeInfo("gal", "US gallon", "gal", 0.003785411784);
        private static readonly UnitOfVolumeInfo[] Units = { BankCubicMeter, BankCubicYard, Liter, UsGallon };

        public static IReadOnlyCollection<UnitOfVolumeInfo> GetUnits() => Units;
        public static UnitOfVolumeInfo FindUnitById(string id) => Find(Units, id);
    }

    public sealed class UnitOfVolumetricRateInfo : UnitOfMeasureInfoBase
    {
        private UnitOfVolumetricRateInfo(string id, string name, string abbreviation, double scale) : base(id, name, abbreviation, scale) { }

        public static readonly UnitOfVolumetricRateInfo BankCubicMetersPerHour = new UnitOfVolumetricRateInfo("bcm/h", "Bank cubic meters per hour", "bcm/h", 1);
        /// <summary>
        /// These rates use the same factors as the volume units above, per hour.
        /// </summary>
        public static readonly UnitOfVolumetricRateInfo BankCubicYardsPerHour = new UnitOfVolumetricRateInfo("bcy/h", "Bank cubic yards per hour", "bcy/h", 0.764554857984);
        private static readonly UnitOfVolumetricRateInfo[] Units = { BankCubicMetersPerHour, BankCubicYardsPerHour };

        public static IReadOnlyCollection<UnitOfVolumetricRateInfo> GetUnits() => Units;
        public static UnitOfVolumetricRateInfo FindUnitById(string id) => Find(Units, id);
    }

    public sealed class UnitOfDensityInfo : UnitOfMeasureInfoBase
    {
        private UnitOfDensityInfo(string id, string name, string abbreviation, double scale) : base(id, name, abbreviation, scale) { }

        public static readonly UnitOfDensityInfo MetricTonsPerCubicMeter = new UnitOfDensityInfo("t/m3", "Metric tons per cubic meter", "t/m³", 1);
        /// <summary>
        /// The scale is the short ton divided by the cubic yard, each in base units, so 1 ST/yd³ is
        /// about 1.1866 t/m³.
        /// </summary>
        public static readonly UnitOfDensityInfo ShortTonsPerCubicYard = new UnitOfDensityInfo("st/yd3", "Short tons per cubic yard", "ST/yd³", 0.90718474 / 0.764554857984);
        private static readonly UnitOfDensityInfo[] Units = { MetricTonsPerCubicMeter, ShortTonsPerCubicYard };

        public static IReadOnlyCollection<UnitOfDensityInfo> GetUnits() => Units;
        public static UnitOfDensityInfo FindUnitById(string id) => Find(Units, id);
    }

    public sealed class UnitOfPressureInfo : UnitOfMeasureInfoBase
    {
        private UnitOfPressureInfo(string id, string name, string abbreviation, double scale) : base(id, name, abbreviation, scale) { }

        public static readonly UnitOfPressureInfo KiloPascal = new UnitOfPressureInfo("kPa", "Kilopascal", "kPa", 1);
        /// <summary>
        /// Example: 2.5 bar gives 250 kPa, and 250 / 6.894757293168 is about 36.26 psi.
        /// </summary>
        public static readonly UnitOfPressureInfo Bar = new UnitOfPressureInfo("bar", "Bar", "bar", 100);
        public static readonly UnitOfPressureInfo PoundsPerSquareInch = new UnitOfPressureInfo("psi", "Pounds per square inch", "psi", 6.894757293168);
        private static readonly UnitOfPressureInfo[] Units = { KiloPascal, Bar, PoundsPerSquareInch };

        public static IReadOnlyCollection<UnitOfPressureInfo> GetUnits() => Units;
        public static UnitOfPressureInfo FindUnitById(string id) => Find(Units, id);
    }

    public sealed class UnitOfSpeedInfo : UnitOfMeasureInfoBase
    {
        private UnitOfSpeedInfo(string id, string name, string abbreviation, double scale) : base(id, name, abbreviation, scale) { }

        public static readonly UnitOfSpeedInfo KilometersPerHour = new UnitOfSpeedInfo("km/h", "Kilometers per hour", "km/h", 1);
        public static readonly UnitOfSpeedInfo MilesPerHour = new UnitOfSpeedInfo("mph", "Miles per hour", "mph", 1.609344);
        /// <summary>
        /// Example: 10 m/s gives 36 km/h, and 36 / 1.609344 is about 22.37 mph.
        /// </summary>
        public static readonly UnitOfSpeedInfo MetersPerSecond = new UnitOfSpeedInfo("m/s", "Meters per second", "m/s", 3.6);
        private static readonly UnitOfSpeedInfo[] Units = { KilometersPerHour, MilesPerHour, MetersPerSecond };

        public static IReadOnlyCollection<UnitOfSpeedInfo> GetUnits() => Units;
        public static UnitOfSpeedInfo FindUnitById(string id) => Find(Units, id);
    }

    public sealed class UnitOfTemperatureInfo : UnitOfMeasureInfoBase
    {
        private UnitOfTemperatureInfo(string id, string name, string abbreviation, double scale, double offset) : base(id, name, abbreviation, scale, offset) { }

        public static readonly UnitOfTemperatureInfo Celsius = new UnitOfTemperatureInfo("C", "Degrees Celsius", "°C", 1, 0);
        /// <summary>
        /// Example: 32 °F gives 32 × 5/9 − 160/9 = 0 °C.
        /// </summary>
        public static readonly UnitOfTemperatureInfo Fahrenheit = new UnitOfTemperatureInfo("F", "Degrees Fahrenheit", "°F", 5.0 / 9, -160.0 / 9);
        /// <summary>
        /// Example: 300 K gives 300 − 273.15 = 26.85 °C.
        /// </summary>
        public static readonly UnitOfTemperatureInfo Kelvin = new UnitOfTemperatureInfo("K", "Kelvin", "K", 1, -273.15);
        private static readonly UnitOfTemperatureInfo[] Units = { Celsius, Fahrenheit, Kelvin };

        public static IReadOnlyCollection<UnitOfTemperatureInfo> GetUnits() => Units;
        public static UnitOfTemperatureInfo FindUnitById(string id) => Find(Units, id);
    }

    /// <summary>
    /// Whether production is counted by mass or by volume; BaseRateUnit is the rate unit of production rates.
    /// </summary>
    public sealed class UnitOfProductionInfo : UnitOfMeasureInfoBase
    {
        /// <summary>
        /// The abbreviation repeats the name and the scale is 1, so converting between these two
        /// kinds returns the value unchanged.
        /// </summary>
        private UnitOfProductionInfo(string id, string name, UnitOfMeasureInfoBase baseRateUnit) : base(id, name, name, 1)
        {
            BaseRateUnit = baseRateUnit;
        }

        /// <summary>
        /// Reading another class's static field runs that class's initializers first, so
        /// BaseRateUnit is already set here.
        /// </summary>
        public static readonly UnitOfProductionInfo Mass = new UnitOfProductionInfo("mass", "Mass", UnitOfMassRateInfo.MetricTonsPerHour);
        public static readonly UnitOfProductionInfo Volume = new UnitOfProductionInfo("volume", "Volume", UnitOfVolumetricRateInfo.BankCubicMetersPerHour);
        private static readonly UnitOfProductionInfo[] Units = { Mass, Volume };

        public UnitOfMeasureInfoBase BaseRateUnit { get; }

        public static IReadOnlyCollection<UnitOfProductionInfo> GetUnits() => Units;
        public static UnitOfProductionInfo FindUnitById(string id) => Find(Units, id);
    }
}
