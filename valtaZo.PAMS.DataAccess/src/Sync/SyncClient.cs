/*
 * Performs the HTTP GET for sync reads. The session token supplies scheme, host, port, site
 * prefix, proxy, user agent and an optional authorization header. The caller supplies the path,
 * the enabled filter and an optional modified-since time, and gets back the response body loaded
 * as an XElement.
 */
using System;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess.Sync
{
    internal static class SyncClient
    {
        /// <summary>
        /// The server's spelling of booleans, used for the enabled query value and by SyncXElement
        /// for nullable bool attributes.
        /// </summary>
        internal const string TrueString = "yes";
        internal const string FalseString = "no";

        public static XElement GetResponse(SessionToken token, string path, ListFilter listFilter, DateTime? modifiedSince)
        {
            string url = ConstructUrl(token, path, listFilter, modifiedSince);
            HttpWebRequest webRequest = CreateWebRequest(url, token);
            return GetResponse(webRequest);
        }

        private static string ConstructUrl(SessionToken token, string path, ListFilter listFilter, DateTime? modifiedSince)
        {
            StringBuilder url = new StringBuilder(token.Protocol);
            url.Append("://");
            url.Append(token.HostName);
            url.Append(":");
            url.Append(token.Port);
            url.Append(token.SitePrefix);
            url.Append(path);
            url.Append("?enabled=");
            // A ListFilter value outside these three cases appends nothing, which leaves the
            // enabled parameter empty.
            switch (listFilter)
            {
                case ListFilter.Any:
                    url.Append("any");
                    break;
                case ListFilter.Disabled:
                    url.Append(FalseString);
                    break;
                case ListFilter.Enabled:
                    url.Append(TrueString);
                    break;
            }
            if (modifiedSince.HasValue)
            {
                // ToUniversalTime treats a time of Unspecified kind as local time; the result has
                // Kind Utc, so the "o" string ends in "Z".
                url.Append("&modified=" + modifiedSince.Value.ToUniversalTime().ToString("o"));
            }

            return url.ToString();
        }

        private static HttpWebRequest CreateWebRequest(string url, SessionToken token)
        {
            HttpWebRequest webRequest = WebRequest.Create(url) as HttpWebRequest;
            webRequest.AutomaticDecompression = DecompressionMethods.GZip;
            webRequest.AllowAutoRedirect = true;
            webRequest.Accept = "text/xml";
            webRequest.AllowWriteStreamBuffering = false;
            webRequest.Method = "GET";
            webRequest.Pipelined = false;
            webRequest.ReadWriteTimeout = (int)Properties.Settings.Default.ReadWriteTimeout.TotalMilliseconds;
            webRequest.Timeout = (int)Properties.Settings.Default.Timeout.TotalMilliseconds;
            webRequest.Proxy = token.Proxy;
            webRequest.UserAgent = token.UserAgent;
            if (token.UseAuthorizationHeader)
            {
                webRequest.Headers.Add(token.AuthorizationHeader);
            }
            return webRequest;
        }

        private static XElement GetResponse(WebRequest webRequest)
        {
            // A non-success HTTP status makes GetResponse throw a WebException. XElement.Load
            // reads the whole stream before the using block disposes the response, so the returned
            // tree outlives the connection.
            using (WebResponse response = webRequest.GetResponse())
            {
                return XElement.Load(XmlReader.Create(response.GetResponseStream()));
            }
        }
    }
}
