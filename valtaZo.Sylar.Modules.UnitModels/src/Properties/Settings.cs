/*
 * Settings for the unit models module, reached through the synchronized shared Default instance.
 * UnitModelsFolder is per user and writable. LanModeUnitModelsFolder is application-scoped and
 * read-only. Both default to "UnitModels".
 */
using System.Configuration;

namespace valtaZo.Sylar.Modules.UnitModels.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        // Folders of custom unit model *.xaml files, relative to the program folder unless rooted.
        [UserScopedSetting, DefaultSettingValue("UnitModels")]
        public string UnitModelsFolder
        {
            get { return (string)this[nameof(UnitModelsFolder)]; }
            set { this[nameof(UnitModelsFolder)] = value; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("UnitModels")]
        public string LanModeUnitModelsFolder
        {
            get { return (string)this[nameof(LanModeUnitModelsFolder)]; }
        }
    }
}
