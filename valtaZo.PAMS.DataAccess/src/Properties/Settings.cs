/*
 * Application settings of the data access library: the default PAMS web port, the batch limits for
 * history reads, the web request timeouts and the login that ServiceMeterService sends to a device.
 * Values come from the application's config file under valtaZo.PAMS.DataAccess.Properties.Settings,
 * else from the defaults below.
 */
using System;
using System.Configuration;

namespace valtaZo.PAMS.DataAccess.Properties
{
	internal sealed class Settings : ApplicationSettingsBase
	{
		public static Settings Default { get; } = (Settings)Synchronized(new Settings());

		[ApplicationScopedSetting, DefaultSettingValue("80")]
		public int DefaultPort => (int)this[nameof(DefaultPort)];

		[ApplicationScopedSetting, DefaultSettingValue("1000")]
		public int MaximumBatchSize => (int)this[nameof(MaximumBatchSize)];

		[ApplicationScopedSetting, DefaultSettingValue("50")]
		public int MinimumBatchSize => (int)this[nameof(MinimumBatchSize)];

		[ApplicationScopedSetting, DefaultSettingValue("00:05:00")]
		public TimeSpan ReadWriteTimeout => (TimeSpan)this[nameof(ReadWriteTimeout)];

		[ApplicationScopedSetting, DefaultSettingValue("00:01:40")]
		public TimeSpan Timeout => (TimeSpan)this[nameof(Timeout)];

		[ApplicationScopedSetting, DefaultSettingValue("root")]
		public string DeviceUserName => (string)this[nameof(DeviceUserName)];

		[ApplicationScopedSetting, DefaultSettingValue("PASSWORD_PLACEHOLDER")]
		public string DevicePassword => (string)this[nameof(DevicePassword)];
	}
}
