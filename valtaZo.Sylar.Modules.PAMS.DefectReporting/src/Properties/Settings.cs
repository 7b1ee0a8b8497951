/*
 * Stores per-user preferences of the defect reporting module through the .NET settings framework,
 * and exposes them as one shared, synchronized instance. Each typed property reads and writes the
 * settings indexer under its own name. When no value is stored, the default text is converted to
 * the property's type.
 */
using System.Configuration;
using System.Runtime.CompilerServices;

namespace valtaZo.Sylar.Modules.PAMS.DefectReporting.Properties
{
	public sealed class Settings : ApplicationSettingsBase
	{
		/// <summary>
		/// Synchronized wraps the instance so that reads and writes through Default are
		/// thread-safe.
		/// </summary>
		public static Settings Default { get; } = (Settings)Synchronized(new Settings());

		/// <summary>
		/// CallerMemberName supplies the calling property's name, so each property name must match
		/// a defined setting. The cast throws if the stored value is of another type.
		/// </summary>
		private T Get<T>([CallerMemberName] string name = null) => (T)this[name];

		private void Set(object value, [CallerMemberName] string name = null) => this[name] = value;

		[UserScopedSetting, DefaultSettingValue("True")]
		public bool UpgradeRequired { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("False")]
		public bool ShowDefectViewsOnMasterDataEditor { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("True")]
		public bool DashboardShowDefectsCountColumn { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("True")]
		public bool ShowSentOnDefectsNavigator { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("True")]
		public bool ShowDeviceOnDefectsNavigator { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("True")]
		public bool ShowDefectOnDefectsNavigator { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("True")]
		public bool ShowStatusOnDefectsNavigator { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("True")]
		public bool ShowSeverityOnDefectsNavigator { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("False")]
		public bool TreatActionedDefectReportsAsClosed { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("")]
		public string LastDefectReportAssignedTo { get => Get<string>(); set => Set(value); }
	}
}
