/*
 * Keeps the proxy on the current server session token in line with the UseSystemWebProxy
 * application setting. Start subscribes to settings changes and then applies the setting once.
 * Each later settings change applies it again. When the setting is on, the token gets the system
 * web proxy with the default credentials; when it is off, the proxy is cleared. Nothing happens
 * while there is no session token.
 */
using System.Net;
using System.Windows;
using System.Windows.Threading;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Properties;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    class ConnectionSettingsController
    {
        public ConnectionSettingsController()
        {

        }

        void RegisterEventHandlers()
        {
            // The handler reacts to a change of any setting, not only the proxy setting, so every
            // settings change reapplies the proxy.
            Settings.Default.PropertyChanged += Default_PropertyChanged;
        }

        void UpdateProxy()
        {
            // With no token the setting is not recorded anywhere, so a token created later is only
            // updated here on the next settings change or Start.
            if (ServerRoot.Instance.SessionToken != null)
            {
                if (Settings.Default.UseSystemWebProxy)
                {
                    ServerRoot.Instance.SessionToken.Proxy = WebRequest.GetSystemWebProxy();
                    ServerRoot.Instance.SessionToken.Proxy.Credentials = CredentialCache.DefaultCredentials;
                }
                else
                {
                    ServerRoot.Instance.SessionToken.Proxy = null;
                }
            }
        }
        void Default_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateProxy();
        }
        public void Start()
        {
            RegisterEventHandlers();
            UpdateProxy();
        }
    }
}
