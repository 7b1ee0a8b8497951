/*
 * Holds the data of one plant status reply. Nullable fields are values a reply may leave out.
 * ToString builds a one-line summary that always lists the engine, start method, siren, error mask
 * and timestamp, and adds the other fields only when they are set. Error turns the low five bits
 * of ErrorMask into readable messages joined by "; ".
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace valtaZo.Sylar.Modules.PAMS.LightingPlant
{
    public class PamsLightingPlantStatusRecord
    {
        #region Serialized properties

        /// <summary>
        /// Command checks compare this with On and Off; any other value disables both commands.
        /// </summary>
        public EngineState EngineState { get; set; }
        public string EngineStartMethod { get; set; }
        /// <summary>
        /// Null means the reply did not carry the value, and ToString then omits it.
        /// </summary>
        public bool? IsLightOn { get; set; }
        public string SirenState { get; set; }
        public float? FuelPercent { get; set; }
        public float? CoolantTemperature { get; set; }
        public float? CoolantLevel { get; set; }
        public float? OilPressure { get; set; }
        public float? BatteryVoltage { get; set; }
        public bool? FuelAlarm { get; set; }
        public bool? CoolantTemperatureAlarm { get; set; }
        public bool? CoolantLevelAlarm { get; set; }
        public bool? OilAlarm { get; set; }
        public bool? IsBoomUp { get; set; }
        public bool? IsDoor0Up { get; set; }
        public bool? IsDoor1Up { get; set; }
        /// <summary>
        /// Any nonzero value makes the owning plant drop its desired state to Unknown; bits 0 to 4
        /// have text in Error.
        /// </summary>
        public UInt32 ErrorMask { get; set; }
        #endregion

        /// <summary>
        /// Printed by ToString in the current culture's default DateTime format.
        /// </summary>
        public DateTime Timestamp { get; set; }

        #region ToString methods

        /// <summary>
        /// Example: EngineState On, FuelPercent 50 and all else null or zero gives "EngineState:
        /// On, EngineStartMethod: , SirenState: , FuelPercent: 50, ErrorMask: 00000000, Timestamp:
        /// …", because null strings print as nothing.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("EngineState: ");
            sb.Append(EngineState);

            sb.Append(", EngineStartMethod: ");
            sb.Append(EngineStartMethod);

            if (IsLightOn != null)
            {
                // The printed label is LightsEnabled, not the property name.
                sb.Append(", LightsEnabled: ");
                sb.Append(IsLightOn);
            }

            sb.Append(", SirenState: ");
            sb.Append(SirenState);

            if (FuelPercent != null)
            {
                sb.Append(", FuelPercent: ");
                sb.Append(FuelPercent);
            }

            if (CoolantTemperature != null)
            {
                sb.Append(", CoolantTemperature: ");
                sb.Append(CoolantTemperature);
            }

            if (CoolantLevel != null)
            {
                sb.Append(", CoolantLevel: ");
                sb.Append(CoolantLevel);
            }

            if (OilPressure != null)
            {
                sb.Append(", OilPressure: ");
                sb.Append(OilPressure);
            }

            if (BatteryVoltage != null)
            {
                sb.Append(", BatteryVoltage: ");
                sb.Append(BatteryVoltage);
            }

            if (FuelAlarm != null)
            {
                sb.Append(", FuelAlarm: ");
                sb.Append(FuelAlarm);
            }

            if (CoolantTemperatureAlarm != null)
            {
                sb.Append(", CoolantTemperatureAlarm: ");
                sb.Append(CoolantTemperatureAlarm);
            }

            if (CoolantLevelAlarm != null)
            {
                sb.Append(", CoolantLevelAlarm: ");
                sb.Append(CoolantLevelAlarm);
            }

            if (OilAlarm != null)
            {
                sb.Append(", OilAlarm: ");
                sb.Append(OilAlarm);
            }

            if (IsBoomUp != null)
            {
                sb.Append(", IsBoomUp: ");
                sb.Append(IsBoomUp);
            }

            if (IsDoor0Up != null)
            {
                sb.Append(", IsDoor0Up: ");
                sb.Append(IsDoor0Up);
            }

            if (IsDoor1Up != null)
            {
                sb.Append(", IsDoor1Up: ");
                sb.Append(IsDoor1Up);
            }

            sb.Append(", ErrorMask: ");
            // X8 gives eight uppercase hex digits; a mask of 18 prints as 00000012.
            sb.Append(ErrorMask.ToString("X8"));

            sb.Append(", Timestamp: ");
            sb.Append(Timestamp);

            return sb.ToString();
        }
        #endregion

        public string Error
        {
            get
            {
		        // Checks bits 0 to 4 in order and joins the set ones with "; ". Higher bits are
		        // ignored, and a zero mask gives an empty string. Example: ErrorMask 5 has bits 0
		        // and 2 set and gives "Start failure; Comms lost".
		        string	stringOut = String.Empty;

                // Start failure
		        if ((ErrorMask & (1)) != 0)
			        stringOut = "Start failure";
		        // Stop failure
		        if ((ErrorMask & (1<<1)) != 0)
		        {
			        // The separator is added only when an earlier message precedes it.
			        if (stringOut != "")
				        stringOut += "; ";
			        stringOut += "Stop failure";
		        }
		        // Comms Error
		        if ((ErrorMask & (1<<2)) != 0)
		        {
			        if (stringOut != "")
				        stringOut += "; ";
			        stringOut += "Comms lost";
		        }
                // Boom down during start
                if ((ErrorMask & (1 << 3)) != 0)
                {
                    if (stringOut != "")
                        stringOut += "; ";
                    stringOut += "Boom down during start";
                }
                // Remote stop attempted on key start
                if ((ErrorMask & (1 << 4)) != 0)
                {
                    if (stringOut != "")
                        stringOut += "; ";
                    stringOut += "Remote stop attempted on key start";
                }

                return stringOut;
            }
        }
    }
}
