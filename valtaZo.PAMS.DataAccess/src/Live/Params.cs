/*
 * Fetches current parameter values for a set of parameter ids from the live endpoint and turns
 * each param element into a ParameterValue. CreateUri builds the query and CreateParameterDTO
 * reads the attributes. ToObject converts the value text into the type given by the parameter's
 * definition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess.Live
{
    public class Params
    {
        private readonly SessionToken _token;

        public Params(SessionToken token)
        {
            _token = token;
        }

        public IEnumerable<ParameterValue> GetEntities(IEnumerable<uint> pids, DateTime? modifiedSince)
        {
            string requestUriString = CreateUri(pids, modifiedSince);
            using (var wc = new WebClientEx(_token, "text/xml"))
            {
                return XElement.Parse(wc.DownloadString(requestUriString)).Descendants("param").Select(x => CreateParameterDTO(x));
            }
        }

        private string CreateUri(IEnumerable<uint> pids, DateTime? modifiedSince)
        {
            var sb = new List<string>();
            if (modifiedSince.HasValue)
            {
                // The filter time is converted to UTC and written in round-trip ISO 8601 form.
                sb.Add(String.Format("modified={0:o}", modifiedSince.Value.ToUniversalTime()));
            }
            // Ids are comma-joined, so 3 and 7 give pids=3,7. An empty set still adds pids= with
            // no ids.
            sb.Add("pids=" + String.Join(",", pids));
            return String.Format("{0}://{1}:{2}{3}/live/params?{4}", _token.Protocol, _token.HostName, _token.Port, _token.SitePrefix, String.Join("&", sb));
        }

        private static ParameterValue CreateParameterDTO(XElement e)
        {
            uint parameterId = (uint) e.Attribute("pid");
            Type valueType;
            ParameterDefinition definition;
            if (Parameters.Definitions.TryGetValue(parameterId, out definition))
            {
                valueType = definition.Type;
            }
            else
            {
                // Parameters without a known definition are treated as double.
                valueType = typeof(double);
            }

            var lastUpdate = DataEntityBase.UtcMinValue;
            DateTime readingTime;
            // Without readingtime, lastupdate is taken as the reading time and UtcLastUpdate stays
            // at UtcMinValue. With readingtime, both values are filled.
            if (e.Attribute("readingtime") == null)
            {
                readingTime = (DateTime) e.Attribute("lastupdate");
            }
            else
            {
                lastUpdate = (DateTime) e.Attribute("lastupdate");
                readingTime = (DateTime) e.Attribute("readingtime");
            }

            return new ParameterValue
            {
                DeviceId = (int) e.Attribute("did"),
                ParameterId = parameterId,
                Value = ToObject(e.Attribute("value").Value, valueType),
                UtcLastUpdate = lastUpdate,
                UtcReadingTime = readingTime,
            };
        }

        private static object ToObject(string s, Type targetType)
        {
            try
            {
                object obj;
                // XmlConvert parses independently of the current culture, using the XML number
                // format.
                var d = XmlConvert.ToDouble(s); // translate the string to a Double

                if (targetType.Equals(typeof (bool)))
                {
                    obj = Convert.ToBoolean(d);
                }
                else if (targetType.Equals(typeof (float)))
                {
                    obj = Convert.ToSingle(d);
                }
                else if (targetType.Equals(typeof (int)))
                {
                    // Convert.ToInt32 rounds to the nearest integer with ties to even, so 2.5
                    // becomes 2 and 3.5 becomes 4.
                    obj = Convert.ToInt32(d);
                }
                else if (targetType.Equals(typeof (uint)))
                {
                    // Values at or above uint.MaxValue are clamped to it rather than converted.
                    // Negative values that round below zero throw and fall through to the catch.
                    obj = d < uint.MaxValue ? Convert.ToUInt32(d) : uint.MaxValue;
                }
                else if (targetType.Equals(typeof (long)))
                {
                    obj = Convert.ToInt64(d);
                }
                else if (targetType.Equals(typeof (ulong)))
                {
                    obj = Convert.ToUInt64(d);
                }
                else
                {
                    obj = d;
                }

                return obj;
            }
            catch
            {
                // Any parse or conversion failure returns the original text, so Value can be a
                // string instead of the target type.
                return s;
            }
        }
    }
}
