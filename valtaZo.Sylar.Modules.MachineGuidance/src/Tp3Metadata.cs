/*
 * Holds summary fields of a TP3 design. It converts them from and to a key/value Property list,
 * and to a string dictionary.
 */
using iFileManager.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    public class Tp3Metadata
    {
        public Tp3Metadata()
        {
        }

        public string Name { get; set; }
        public int Surfaces { get; set; }
        public uint Points { get; set; }
        public int Lines { get; set; }
        public bool UseLocalization { get; set; }
        public bool UseProjection { get; set; }
        public int ControlPoints { get; set; }
        public string Projection { get; set; }
        public string Datum { get; set; }
        public string GeoId { get; set; }
        public bool IsValid { get; set; }

        /// <summary>
        /// Returns an invalid instance with empty strings. The list constructor differs: it fills a
        /// missing Projection, Datum or GeoId with "_".
        /// </summary>
        public static Tp3Metadata EmptyMetadata()
        {
            return new Tp3Metadata() { Name = "", Projection = "", Datum = "", GeoId = "", IsValid = false };
        }

        /// <summary>
        /// Reads each known key if present and uses a default otherwise. ToDictionary throws on a
        /// duplicate key, and int.Parse or uint.Parse throw on a value that is not a plain number.
        /// Booleans are compared in lower case, so both "true" and the "True" written by
        /// AppendToList read as true. UseProjection is never set here.
        /// </summary>
        public Tp3Metadata(IList<Property> properties)
        {
            var dict = new Dictionary<string, Property>(properties.ToDictionary(p => p.Key));
            Name = dict.ContainsKey("Name") ? dict["Name"].Value : string.Empty;
            Surfaces = dict.ContainsKey("Surfaces") ? int.Parse(dict["Surfaces"].Value) : 0;
            Points = (uint)(dict.ContainsKey("Points") ? uint.Parse(dict["Points"].Value) : 0);
            Lines = dict.ContainsKey("Lines") ? int.Parse(dict["Lines"].Value) : 0;
            UseLocalization = dict.ContainsKey("UseLocalization") ? dict["UseLocalization"].Value.ToLower() == "true" : false;
            Projection = dict.ContainsKey("Projection") ? dict["Projection"].Value : "_";
            Datum = dict.ContainsKey("Datum") ? dict["Datum"].Value : "_";
            GeoId = dict.ContainsKey("GeoId") ? dict["GeoId"].Value : "_";
            ControlPoints = dict.ContainsKey("ControlPoints") ? int.Parse(dict["ControlPoints"].Value) : 0;
            IsValid = dict.ContainsKey("Valid") ? dict["Valid"].Value.ToLower() == "true" : false;
        }

        /// <summary>
        /// Omits Name and UseProjection, and writes booleans as lower-case "true" or "false".
        /// </summary>
        public Dictionary<string, string> ToDict()
        {
            return new Dictionary<string, string>()
            {
                { "Surfaces", Surfaces.ToString() },
                { "Points", Points.ToString() },
                { "Lines", Lines.ToString() },
                { "UseLocalization", UseLocalization ? "true" : "false" },
                { "Projection", Projection },
                { "Datum", Datum },
                { "GeoId", GeoId },
                { "ControlPoints", ControlPoints.ToString() },
                { "Valid", IsValid ? "true" : "false" }
            };
        }

        /// <summary>
        /// Appends one Property per field except UseProjection. Booleans use bool.ToString, which
        /// gives "True" or "False", and the list constructor reads these back correctly. If the
        /// list already holds these keys, the duplicates make the list constructor throw.
        /// </summary>
        public void AppendToList(IList<Property> properties)
        {
            properties.Add(new Property("Name", Name));
            properties.Add(new Property("Surfaces", Surfaces.ToString()));
            properties.Add(new Property("Points", Points.ToString()));
            properties.Add(new Property("Lines", Lines.ToString()));
            properties.Add(new Property("UseLocalization", UseLocalization.ToString()));
            properties.Add(new Property("Projection", Projection));
            properties.Add(new Property("Datum", Datum));
            properties.Add(new Property("GeoId", GeoId));
            properties.Add(new Property("ControlPoints", ControlPoints.ToString()));
            properties.Add(new Property("Valid", IsValid.ToString()));
        }
    }
}
