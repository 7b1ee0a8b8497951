/*
 * Builds one identification string from a session token: host name and site prefix, then server
 * version, schema version and database GUID, each separated by a space.
 */
using valtaZo.PAMS.DataAccess;
using System;
using System.Text;

namespace valtaZo.Sylar.Modules.PAMS.Server{
    public static class SessionTokenExtensionMethods
    {
        public static String GetIdentificationString(this SessionToken token)
        {
            StringBuilder sb = new StringBuilder();
            // Host name and site prefix are appended with no separator, so "hostA" and "X1" come
            // out as "hostAX1".
            sb.Append(token.HostName);
            sb.Append(token.SitePrefix);
            sb.Append(" ");
            sb.Append(token.ServerVersion);
            sb.Append(" ");
            sb.Append(token.DbSchemaVersion);
            Guid g = token.DbGuid;
            sb.Append(" ");
            sb.Append(token.DbGuid);
            return sb.ToString();
        }

    }
}
