/*
 * Fetches server and database details from the live server endpoint and stores them on the shared
 * session token. Later callers can then read the versions, uptime, schema and database id from the
 * token.
 */
using System;
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess.Live
{
    public class Server
    {
        private readonly SessionToken _token;

        public Server(SessionToken token)
        {
            _token = token;
        }

        public void Login()
        {
            using (var wc = new WebClientEx(_token, "text/xml"))
            {
                string requestUriString = String.Format("{0}://{1}:{2}{3}/live/server", _token.Protocol, _token.HostName, _token.Port, _token.SitePrefix);
                var root = XElement.Parse(wc.DownloadString(requestUriString));

                var serverElement = root.Element("server");
                // A missing server or db element leaves the matching token fields as they were.
                // Attributes that are present are parsed, and malformed text throws.
                if (serverElement != null)
                {
                    _token.ServerVersion = Version.Parse((string)serverElement?.Attribute("version"));
                    _token.FrameworkVersion = Version.Parse((string) serverElement?.Attribute("framework"));
                    _token.Uptime = TimeSpan.Parse(serverElement?.Attribute("uptime").Value);
                }

                var dbElement = root.Element("db");
                if (dbElement != null)
                {
                    _token.DbSchemaVersion = (string) dbElement?.Attribute("schema");
                    _token.DbGuid = (Guid) dbElement?.Attribute("dbguid");
                }
            }
        }
    }
}
