/*
 * Per-user settings of the load manager behind one synchronized, shared instance. Each property
 * reads and writes the setting of its own name, and the grouping property defaults to DeviceName.
 */
using System.Configuration;
using System.Runtime.CompilerServices;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager.Properties
{
	public sealed class Settings : ApplicationSettingsBase
	{
		public static Settings Default { get; } = (Settings)Synchronized(new Settings());

		private T Get<T>([CallerMemberName] string name = null) => (T)this[name];

		private void Set(object value, [CallerMemberName] string name = null) => this[name] = value;

		[UserScopedSetting, DefaultSettingValue("True")]
		public bool UpgradeRequired { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("DeviceName")]
		public string LoadCycleHistoryEditorGroupByPropertyName { get => Get<string>(); set => Set(value); }
	}
}
