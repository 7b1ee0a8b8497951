/*
 * Maps numeric parameter identifiers to display metadata. Parameters declares uint constants for
 * device, position, engine, brake, fuel, machine-state, payload, loader and GPS values. Its
 * Definitions dictionary pairs many of those identifiers with a ParameterDefinition, which gives a
 * label, the CLR type of the value, a unit and a numeric format string. A value reported under an
 * identifier can be labelled and formatted by looking that identifier up in Definitions.
 * Identifiers without an entry, such as LastPositionHeading, are not found there.
 */
using System;
using System.Collections.Generic;

namespace valtaZo.PAMS.DataAccess
{
    /// <summary>
    /// Each property also has a public setter, so changing an instance stored in Definitions
    /// changes it for every later lookup of that identifier.
    /// </summary>
    public class ParameterDefinition
    {
        /// <summary>
        /// Arguments are stored as given, with no validation; Definitions passes an empty string
        /// rather than null for a missing unit or format, e.g. DeviceName has unit "" and format
        /// "".
        /// </summary>
        public ParameterDefinition(string description, Type type, string unit, string stringFormat)
        {
            this.Description = description;
            this.Type = type;
            this.Unit = unit;
            this.StringFormat = stringFormat;
        }
        public string Description { set; get; }
        /// <summary>
        /// The CLR type expected for the parameter's value, e.g. typeof(float) for OilPressure and
        /// typeof(bool) for the machine-state flags.
        /// </summary>
        public Type Type { set; get; }
        public string Unit { set; get; }
        /// <summary>
        /// A .NET numeric format string or empty: "F0" gives no decimals and "F1" gives one, so
        /// 101.35f with "F0" is "101" and 12.46f with "F1" is "12.5".
        /// </summary>
        public string StringFormat { set; get; }
    }
    /// <summary>
    /// The identifiers are const uint, so they are compile-time values usable in switch labels and
    /// in the Definitions initializer wherever they are declared in the class.
    /// </summary>
    public static class Parameters
    {
        #region 0x02... device info, service and active events

        public const uint DeviceType = 0x02000002;
        public const uint DeviceName = 0x02000004;

        public const uint LastServiceMeterReading = 0x02000100;

        /// <summary>
        /// None of the five active-event counters has a Definitions entry, so indexing Definitions
        /// with one of them throws KeyNotFoundException, while TryGetValue returns false.
        /// </summary>
        public const uint TotalActiveEventsCount = 0x02000200;
        public const uint JurnalActiveEventsCount = 0x02000201;
        public const uint LowActiveEventsCount = 0x02000202;
        public const uint HighActiveEventsCount = 0x02000203;
        public const uint UrgentActiveEventsCount = 0x02000204;
        #endregion
        
        #region 0x020003.. position info
        public const uint LastPositionLatitude = 0x02000301;
        public const uint LastPositionLongitude = 0x02000302;
        public const uint LastPositionAltitude = 0x02000303;
        public const uint LastPositionSpeed = 0x02000304;
        public const uint LastPositionTrack = 0x02000305;
        /// <summary>
        /// Neither this nor LastPositionGeoidHeight has a Definitions entry.
        /// </summary>
        public const uint LastPositionHeading = 0x02000309;
        public const uint LastPositionGeoidHeight = 0x0200030A;
        #endregion

        #region Engine

        #region J1587 devices
        public const uint BoostPressure = 0x11000104;
        #endregion

        #region Both J1587 and J1939 devices
        public const uint OilPressure = 0x11000010;
        public const uint OilTemperature = 0x11000011;
        public const uint EngineCoolantTemperature = 0x11000111;
        #endregion
        #endregion

        #region Definitions
        /// <summary>
        /// Built once by a collection initializer when the class is first used. Each entry goes
        /// through Add, so a duplicated key throws ArgumentException during type initialization,
        /// and every later access to Parameters then fails with TypeInitializationException.
        /// Entries can name constants declared further down because const values are substituted at
        /// compile time. The field is public, static and not readonly, so it can be replaced or
        /// edited at runtime.
        /// </summary>
        public static Dictionary<uint, ParameterDefinition> Definitions = new Dictionary<uint, ParameterDefinition>
        {
            #region Device info parameter

            { DeviceType, new ParameterDefinition("Device type", typeof(Int32), "", "") },
            { DeviceName, new ParameterDefinition("Device name", typeof(string), "", "") },
            
            #endregion
            #region Current service parameter
            { LastServiceMeterReading, new ParameterDefinition("Last service meter reading", typeof(float), "s", "F0") },

            #endregion

            #region position info
            { LastPositionLatitude, new ParameterDefinition("Last Position Latitude", typeof(double), "°", "") },
            { LastPositionLongitude, new ParameterDefinition("Last Position Longitude", typeof(double), "°", "") },
            { LastPositionAltitude, new ParameterDefinition("Last Position Altitude", typeof(float), "m", "") },
            { LastPositionSpeed, new ParameterDefinition("Last Position Speed", typeof(float), "Km/h", "F1") },
            { LastPositionTrack, new ParameterDefinition("Last Position Track", typeof(float), "°", "F1") },
            #endregion

            #region Engine parameter
            { BoostPressure, new ParameterDefinition("Boost pressure", typeof(float), "KPa", "F0") },
            { OilTemperature, new ParameterDefinition("Oil Temperature", typeof(float), "°C", "F0") },
            { OilPressure, new ParameterDefinition("Oil pressure", typeof(float), "KPa", "F0") },
            { EngineCoolantTemperature, new ParameterDefinition("Engine coolant temperature", typeof(float), "°C", "F0") },
            #endregion
             #region Brake parameter
            { FrontLeftBrakeTemperature, new ParameterDefinition("Front left brake temperature", typeof(float), "°C", "F0") },
            { RearLeftBrakeTemperature, new ParameterDefinition("Rear left brake temperature", typeof(float), "°C", "F0") },
            { FrontRightBrakeTemperature, new ParameterDefinition("Front right brake temperature", typeof(float), "°C", "F0") },
            { RearRightBrakeTemperature, new ParameterDefinition("Rear right brake temperature", typeof(float), "°C", "F0") },
           
            #endregion
             #region Fuel parameter
            { FuelLevelPercent, new ParameterDefinition("Fuel Level", typeof(float), "%", "F0") },
            { FuelRemaining, new ParameterDefinition("Fuel remaining (minutes)", typeof(float), "min", "F0") },
            #endregion
         
             
            #region Machine state
            { MachineOperatingOrWorking, new ParameterDefinition("MachineOperatingOrWorking", typeof(bool), "", "") },
            { MachineTravelling, new ParameterDefinition("MachineTravelling", typeof(bool), "", "") },
            { MachineSwinging, new ParameterDefinition("MachineSwinging", typeof(bool), "", "") },
            { MachineOff, new ParameterDefinition("MachineOff", typeof(bool), "", "") },
            { MachinePushing, new ParameterDefinition("MachinePushing", typeof(bool), "", "") },
            { MachineDigging, new ParameterDefinition("MachineDigging", typeof(bool), "", "") },
            { MachineQueuing, new ParameterDefinition("MachineQueuing", typeof(bool), "", "") },
            { MachineIdle, new ParameterDefinition("MachineIdle", typeof(bool), "", "") },
            { MachineWorking, new ParameterDefinition("MachineWorking", typeof(bool), "", "") },

            #endregion
            #region Payload
            { CurrentTonnage, new ParameterDefinition("Current tonnage", typeof(float), "t", "F0") },
            { RemotePairedId, new ParameterDefinition("Remote paired id", typeof(UInt64), "", "") },
            { CurrentMaterialId, new ParameterDefinition("Current material id", typeof(UInt32), "", "") },
            #endregion



            #region Loader private settings
            { LoaderQueueLength, new ParameterDefinition("Loader queue length", typeof(UInt64), "m", "F1") },
            #endregion
            #region Gps
            { CurrentGeofenceId, new ParameterDefinition("Gps Current Smallest Geofence Id",typeof(UInt32),"","") },
            #endregion


            #region valtaZo - new section for valtaZo parameters

            { IVPARAM_LOADER_QUEUING_RADIUS_METRES, new ParameterDefinition("Loader queuing radius", typeof(UInt64), "m", "F1") },
            { IVPARAM_LOADER_LOADING_RADIUS_METRES, new ParameterDefinition("Loader loading radius", typeof(UInt64), "m", "F1") },

            #endregion


        };

        #endregion

        #region Brakes and fuel

        #region Both J1587 and J1939 devices
        public const uint FrontLeftBrakeTemperature = 0x17000001;
        public const uint RearLeftBrakeTemperature = 0x17000002;
        public const uint FrontRightBrakeTemperature = 0x17000003;
        public const uint RearRightBrakeTemperature = 0x17000004;

        /// <summary>
        /// FuelLevelPercent uses unit "%" and FuelRemaining uses "min"; both are formatted with F0,
        /// so a remaining value of 42.7 displays as 43.
        /// </summary>
        public const uint FuelLevelPercent = 0x19000003;
        public const uint FuelRemaining = 0x1900001A;
        #endregion
        #endregion

        #region 0x1F... machine state

        /// <summary>
        /// The nine machine-state flags take consecutive values 0x1F000001 to 0x1F000009, and their
        /// definitions all use typeof(bool) with empty unit and format strings.
        /// </summary>
        public const uint MachineOperatingOrWorking = 0x1F000001;
        public const uint MachineTravelling   = 0x1F000002;
        public const uint MachineSwinging     = 0x1F000003;
        public const uint MachineOff          = 0x1F000004;
        public const uint MachinePushing      = 0x1F000005;
        public const uint MachineDigging      = 0x1F000006;
        public const uint MachineQueuing      = 0x1F000007;
        public const uint MachineIdle         = 0x1F000008;
        public const uint MachineWorking      = 0x1F000009;
        #endregion

        #region 0x1D... hauler (Tonnage)
        /// <summary>
        /// CurrentTonnage, RemotePairedId and CurrentMaterialId share the 0x1D top byte, but their
        /// definitions use different CLR types: float, UInt64 and UInt32.
        /// </summary>
        public const uint CurrentTonnage = 0x1D000002;

        #endregion

        #region 0x1D... coupler (Pairing)
        public const uint RemotePairedId = 0x1D000006; // Current paired hauler Id
        #endregion

        #region 0x1D... material
        public const uint CurrentMaterialId = 0x1D000010; // Current hauler material Id
        #endregion


        #region Loader private settings
        
        /// <summary>
        /// LoaderQueueLength and the two loader radius identifiers declared below it sit in the
        /// 0x1F block after the machine-state flags (0x1F000400, 0x1F000410, 0x1F000411). All three
        /// are defined as UInt64 with unit "m" and format "F1".
        /// </summary>
        public const uint LoaderQueueLength = 0x1F000400;
        #endregion

        #region Gps
        /// <summary>
        /// The only 0x23 identifier; its definition is typed UInt32 with empty unit and format
        /// strings.
        /// </summary>
        public const uint CurrentGeofenceId = 0x23000018;
        #endregion


        #region valtaZo - new section for valtaZo parameters

        /// <summary>
        /// Distance between hauler and machine when machine enters/exits queuing
        /// </summary>
        public const uint IVPARAM_LOADER_QUEUING_RADIUS_METRES = 0x1F000410;

        /// <summary>
        /// Distance between hauler and machine when machine enters/exits loading
        /// </summary>
        public const uint IVPARAM_LOADER_LOADING_RADIUS_METRES = 0x1F000411;


        #endregion


    }
}
