/*
 * Stores the module's per-user settings through ApplicationSettingsBase: a flag saying an upgrade
 * is needed, whether machine guidance is enabled, and whether the system web proxy is used.
 * Callers share the single Default instance.
 */
using System.Configuration;

namespace valtaZo.Sylar.Modules.MachineGuidance.Properties
{
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the new instance so that its property reads and writes are
        /// thread-safe.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool UpgradeRequired
        {
            get { return (bool)this[nameof(UpgradeRequired)]; }
            set { this[nameof(UpgradeRequired)] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool IsMachineGuidanceEnabled
        {
            get { return (bool)this[nameof(IsMachineGuidanceEnabled)]; }
            set { this[nameof(IsMachineGuidanceEnabled)] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool UseSystemWebProxy
        {
            get { return (bool)this[nameof(UseSystemWebProxy)]; }
            set { this[nameof(UseSystemWebProxy)] = value; }
        }
    }
}
