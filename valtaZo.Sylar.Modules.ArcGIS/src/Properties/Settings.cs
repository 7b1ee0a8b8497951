/*
 * Exposes the module's configuration through ApplicationSettingsBase: each property reads the
 * settings store under its own name, and the attribute default is used when no value is stored.
 * The user-scoped values have setters and are kept per user, while the application-scoped values
 * are read-only here. Default is one shared instance wrapped by Synchronized.
 */
using System.Configuration;

namespace valtaZo.Sylar.Modules.ArcGIS.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool UpgradeRequired
        {
            get { return (bool)this[nameof(UpgradeRequired)]; }
            set { this[nameof(UpgradeRequired)] = value; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("")]
        public string LicenseKey
        {
            get { return (string)this[nameof(LicenseKey)]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("True")]
        public bool IsServerCertificateValidationEnabled
        {
            get { return (bool)this[nameof(IsServerCertificateValidationEnabled)]; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string DefaultBaseMapLayerServiceUri
        {
            get { return (string)this[nameof(DefaultBaseMapLayerServiceUri)]; }
            set { this[nameof(DefaultBaseMapLayerServiceUri)] = value; }
        }
    }
}
