using System;
using System.Configuration;

namespace valtaZo.Sylar.Modules.PAMS.LightingPlant.Properties
{
	/// <summary>
	/// The settings.
	/// </summary>
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
	public sealed class Settings : ApplicationSettingsBase
	{
		private static Settings defaultInstance = (Settings)global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings());

		public static Settings Default
		{
			get
			{
				return Settings.defaultInstance;
			}
		}

		/// <summary>
		/// Bound to the "Port" setting in the settings file.
		/// </summary>
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("2000")]
		public int Port
		{
			get
			{
				return (int)this["Port"];
			}
		}
		
		/// <summary>
		/// Bound to the "UpgradeRequired" setting in the settings file.
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("True")]
		public bool UpgradeRequired
		{
			get
			{
				return (bool)this["UpgradeRequired"];
			}
			set
			{
				this["UpgradeRequired"] = value;
			}
		}
		
		/// <summary>
		/// Bound to the "IsLightingPlantCommandsEnabled" setting in the settings file.
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("True")]
		public bool IsLightingPlantCommandsEnabled
		{
			get
			{
				return (bool)this["IsLightingPlantCommandsEnabled"];
			}
			set
			{
				this["IsLightingPlantCommandsEnabled"] = value;
			}
		}
		
		/// <summary>
		/// Bound to the "IsLightingPlantUnitHeadingVisible" setting in the settings file.
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("True")]
		public string IsLightingPlantUnitHeadingVisible
		{
			get
			{
				return (string)this["IsLightingPlantUnitHeadingVisible"];
			}
			set
			{
				this["IsLightingPlantUnitHeadingVisible"] = value;
			}
		}
		
		/// <summary>
		/// Bound to the "PollTimeInterval" setting in the settings file.
		/// </summary>
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("00:01:00")]
		public global::System.TimeSpan PollTimeInterval
		{
			get
			{
				return (global::System.TimeSpan)this["PollTimeInterval"];
			}
		}
		
		/// <summary>
		/// Bound to the "BurstTimeInterval" setting in the settings file.
		/// </summary>
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("00:00:03")]
		public global::System.TimeSpan BurstTimeInterval
		{
			get
			{
				return (global::System.TimeSpan)this["BurstTimeInterval"];
			}
		}
		
		/// <summary>
		/// Bound to the "BurstDuration" setting in the settings file.
		/// </summary>
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("00:02:00")]
		public global::System.TimeSpan BurstDuration
		{
			get
			{
				return (global::System.TimeSpan)this["BurstDuration"];
			}
		}
		
		/// <summary>
		/// Bound to the "EmptyResponseTimeInterval" setting in the settings file.
		/// </summary>
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("00:10:00")]
		public global::System.TimeSpan EmptyResponseTimeInterval
		{
			get
			{
				return (global::System.TimeSpan)this["EmptyResponseTimeInterval"];
			}
		}
		
		/// <summary>
		/// Bound to the "PlantUserName" setting in the settings file.
		/// </summary>
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("root")]
		public string PlantUserName
		{
			get
			{
				return (string)this["PlantUserName"];
			}
		}
		
		/// <summary>
		/// Bound to the "PlantPassword" setting in the settings file.
		/// </summary>
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("<password>")]
		public string PlantPassword
		{
			get
			{
				return (string)this["PlantPassword"];
			}
		}
	}
}
