/*
 * Reads the currently active events from a PAMS server's live event feed. The constructor builds
 * the feed address once from the session token's protocol, host, port and site prefix.
 * DownloadEvents fetches that address as XML and turns each event element into a PamsEvent through
 * CreateEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess.Live
{
    internal class Events
    {
        private readonly SessionToken _token;
        protected readonly string _uriString;

        public Events(SessionToken token)
        {
            _token = token;
            _uriString = String.Format("{0}://{1}:{2}{3}/live/events", token.Protocol, token.HostName, token.Port, token.SitePrefix);
        }

        public IEnumerable<PamsEvent> DownloadEvents()
        {
            using (var wc = new WebClientEx(_token, "text/xml"))
            {
                // The download and parse finish inside the using block. The Select is deferred, so
                // every enumeration of the result builds new PamsEvent objects from the parsed
                // tree.
                return XElement.Parse(wc.DownloadString(_uriString)).Descendants("event").Select(x => CreateEvent(x));
            }
        }

        private static PamsEvent CreateEvent(XElement e)
        {
            var pamsEvent = new PamsEvent();
            // Casts to non-nullable types throw when the attribute is missing, while nullable
            // casts such as EventCodeId give null instead.
            pamsEvent.Id = (long) e.Attribute("id");
            pamsEvent.EventCodeId = (int?) e.Attribute("eventcodeid");
            pamsEvent.DeviceId = (int) e.Attribute("did");
            pamsEvent.VendorId = (byte) (int) e.Attribute("vid");
            pamsEvent.EventType = (int) e.Attribute("eventtype");
            pamsEvent.Code = (uint) e.Attribute("eventcode");
            // Every event read from this feed is marked active.
            pamsEvent.IsActive = true;
            pamsEvent.IsAcknowledged = e.Attribute("acknowledged") != null;
            pamsEvent.Severity = (byte) (uint) e.Attribute("severity");
            pamsEvent.UtcStartTime = (DateTime?) e.Attribute("started");

            if (pamsEvent.UtcStartTime == DateTime.MinValue)
            {
                pamsEvent.UtcStartTime = null;
            }

            pamsEvent.Value = (double?) e.Attribute("value");
            pamsEvent.UtcAcknowledged = (DateTime?) e.Attribute("acknowledged");

            return pamsEvent;
        }
    }
}
