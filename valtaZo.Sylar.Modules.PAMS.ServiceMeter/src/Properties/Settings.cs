/*
 * Gives typed access to the service meter module's settings through one synchronized instance, and
 * each property reads its value by its own name.
 */
using System.Configuration;
using System.Runtime.CompilerServices;

namespace valtaZo.Sylar.Modules.PAMS.ServiceMeter.Properties
{
	public sealed class Settings : ApplicationSettingsBase
	{
		public static Settings Default { get; } = (Settings)Synchronized(new Settings());

		/// <summary>
		/// CallerMemberName fills in the calling property's name, so Get&lt;int&gt;() inside
		/// DefaultPort reads the "DefaultPort" entry. The cast throws if the stored value has
		/// another type.
		/// </summary>
		private T Get<T>([CallerMemberName] string name = null) => (T)this[name];

		/// <summary>
		/// The HTTP port of the machines' service meter plug-in.
		/// </summary>
		[ApplicationScopedSetting, DefaultSettingValue("80")]
		public int DefaultPort => Get<int>();

		/// <summary>
		/// This setting is user-scoped, so it is writable. The setter names the key itself because
		/// Get only reads.
		/// </summary>
		[UserScopedSetting, DefaultSettingValue("True")]
		public bool IsSetServiceMeterCommandEnabled { get => Get<bool>(); set => this[nameof(IsSetServiceMeterCommandEnabled)] = value; }
	}
}
