/*
 * Gives typed, read-only access to the remote access module's application settings through one
 * synchronized instance.
 */
using System.Configuration;

namespace valtaZo.Sylar.Modules.RemoteAccess.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// This setting is application-scoped, so it cannot be changed at run time. It holds the
        /// text given, unless the configuration file overrides it.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("New Remote Access")]
        public string DefaultRemoteAccessEntryName
        {
            get { return (string)this[nameof(DefaultRemoteAccessEntryName)]; }
        }
    }
}
