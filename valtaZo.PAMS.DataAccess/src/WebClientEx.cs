/*
 * A WebClient that applies a session token's proxy and, when enabled, a bearer Authorization
 * header at construction. For each request it turns on gzip and deflate decompression and sets the
 * token's user agent and the chosen Accept type, text/xml by default.
 */
using System;
using System.Net;

namespace valtaZo.PAMS.DataAccess
{
    class WebClientEx : WebClient
    {
        readonly SessionToken _token;
        readonly string _accept;

        public WebClientEx(SessionToken token, string accept = "text/xml")
        {
            _token = token;
            _accept = accept;
            Proxy = token.Proxy;

            if(token.UseAuthorizationHeader)
            {
                Headers.Add("Authorization", "Bearer " + token.AccessToken);
            }
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            HttpWebRequest webRequest = base.GetWebRequest(address) as HttpWebRequest;
            webRequest.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            webRequest.UserAgent = _token.UserAgent;
            webRequest.Accept = _accept;
            return webRequest;
        }
    }
}
