/*
 * Gives typed access to the site map module's user and application settings through one
 * synchronized instance.
 */
using System.Configuration;

namespace valtaZo.Sylar.Modules.SiteMap.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// Defaults to true, so a fresh settings store triggers one Upgrade in Module.Initialize.
        /// Module.Close clears it when the settings are saved.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool UpgradeRequired
        {
            get { return (bool)this[nameof(UpgradeRequired)]; }
            set { this[nameof(UpgradeRequired)] = value; }
        }

        // Empty means LayerService.DefaultMapsFolder.
        [UserScopedSetting, DefaultSettingValue("")]
        public string MapsFolder
        {
            // A non-empty value is the folder itself.
            get { return (string)this[nameof(MapsFolder)]; }
            set { this[nameof(MapsFolder)] = value; }
        }

        // LAN mode: relative to the current directory unless rooted.
        [ApplicationScopedSetting, DefaultSettingValue("Maps")]
        public string LanModeMapsFolder
        {
            // This setting is application-scoped, so it has no setter and cannot be changed at run
            // time.
            get { return (string)this[nameof(LanModeMapsFolder)]; }
        }

        /// <summary>
        /// A user-scoped switch that can be changed and saved per user.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool IsShowLayerConfigurationWindowCommandEnabled
        {
            get { return (bool)this[nameof(IsShowLayerConfigurationWindowCommandEnabled)]; }
            set { this[nameof(IsShowLayerConfigurationWindowCommandEnabled)] = value; }
        }
    }
}
