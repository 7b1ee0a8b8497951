/*
 * Holds the server module's user-scoped settings as one shared instance. Each property forwards to
 * the base indexer through Get and Set, using the property's own name as the key. Defaults come
 * from the DefaultSettingValue strings converted to the property type, and a user's saved value
 * overrides them, so a new default here reaches only users with nothing saved. Changes made
 * through setters stay in memory until Save is called. The Color properties are computed from the
 * stored colour code strings and are not settings themselves.
 */
using System;
using System.Configuration;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace valtaZo.Sylar.Modules.PAMS.Server.Properties
{
	/// <summary>
	/// The module's user settings. The colours are stored as "#AARRGGBB" strings (the *Code keys) so that
	/// reading the settings never loads PresentationCore.
	/// </summary>
	public sealed class Settings : ApplicationSettingsBase
	{
		/// <summary>
		/// Created once when the type initializes. The cast works because Synchronized marks the
		/// instance it is given as synchronized and returns that same object, so every caller
		/// shares one set of values.
		/// </summary>
		private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

		public static Settings Default => defaultInstance;

		/// <summary>
		/// CallerMemberName supplies the calling property's name, so reading PollEvents looks up
		/// this["PollEvents"] and unboxes the result to bool.
		/// </summary>
		private T Get<T>([CallerMemberName] string name = null) => (T)this[name];

		/// <summary>
		/// Writing through the base indexer raises SettingChanging and then PropertyChanged under
		/// the property's name, which lets bindings to these settings refresh.
		/// </summary>
		private void Set(object value, [CallerMemberName] string name = null) => this[name] = value;

		/// <summary>
		/// Parses a code such as "#FF4682B4" into alpha 255, red 70, green 130 and blue 180. A
		/// string the converter cannot read makes the calling getter throw.
		/// </summary>
		private static Color ToColor(string code) => (Color)ColorConverter.ConvertFromString(code);

		/// <summary>
		/// Starts as True for a user with nothing saved yet, and nothing in this class sets it
		/// back.
		/// </summary>
		[UserScopedSetting, DefaultSettingValue("True")]
		public bool UpgradeRequired { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting]
		public CredentialStore Credentials { get => Get<CredentialStore>(); set => Set(value); }

		/// <summary>
		/// Boolean defaults are the strings "True" and "False", converted to bool when a setting
		/// with no saved value is first read.
		/// </summary>
		[UserScopedSetting, DefaultSettingValue("True")]
		public bool AreDashboardsEnabled { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("False")]
		public bool IsDataEditorToolEnabled { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("False")]
		public bool IsMasterDataEditorToolEnabled { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("False")]
		public bool IsDataEditorInDarkMode { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("False")]
		public bool DashboardShowTimelineColumn { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("True")]
		public bool DashboardShowUtilizationColumn { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("False")]
		public bool DashboardWindowMaximized { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("False")]
		public bool ProdDashboardWindowMaximized { get => Get<bool>(); set => Set(value); }

		/// <summary>
		/// RectangleConverter reads "100, 100, 1200, 800" as X 100, Y 100, width 1200 and height
		/// 800, and the Prod rectangle below starts from the same values.
		/// </summary>
		[UserScopedSetting, DefaultSettingValue("100, 100, 1200, 800")]
		public global::System.Drawing.Rectangle DashboardWindowRectangle { get => Get<global::System.Drawing.Rectangle>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("100, 100, 1200, 800")]
		public global::System.Drawing.Rectangle ProdDashboardWindowRectangle { get => Get<global::System.Drawing.Rectangle>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("1")]
		public double DashboardZoomValue { get => Get<double>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("1")]
		public double ProductionDashboardZoomValue { get => Get<double>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("14")]
		public int DashboardRowFontSize { get => Get<int>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("60")]
		public int ProductionDashboardTimeInterval { get => Get<int>(); set => Set(value); }

		/// <summary>
		/// TimeSpan defaults use the hours:minutes:seconds form, so "00:10:00" is ten minutes.
		/// </summary>
		[UserScopedSetting, DefaultSettingValue("00:10:00")]
		public TimeSpan DashboardDataExpirationTime { get => Get<TimeSpan>(); set => Set(value); }

		/// <summary>
		/// All ten Poll* flags from here to PollPreStartResults default to True, so each of them is
		/// on for a user with no saved choice.
		/// </summary>
		[UserScopedSetting, DefaultSettingValue("True")]
		public bool PollPositionHistory { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("True")]
		public bool PollEvents { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("True")]
		public bool PollTimedStatusHistory { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("True")]
		public bool PollPlantManagerCycleHistory { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("True")]
		public bool PollTruckLoadCycleHistory { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("True")]
		public bool PollLoaderLoadCycleHistory { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("True")]
		public bool PollServiceMeterHistory { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("True")]
		public bool PollParameterHistory { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("True")]
		public bool PollDozerPushCycleHistory { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("True")]
		public bool PollPreStartResults { get => Get<bool>(); set => Set(value); }

		/// <summary>
		/// The interval defaults that follow run from 5 seconds for PositionPollInterval up to 1
		/// minute; "00:00:10" here is 10 seconds.
		/// </summary>
		[UserScopedSetting, DefaultSettingValue("00:00:10")]
		public TimeSpan EventPollInterval { get => Get<TimeSpan>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("00:00:05")]
		public TimeSpan PositionPollInterval { get => Get<TimeSpan>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("00:00:30")]
		public TimeSpan ParameterPollInterval { get => Get<TimeSpan>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("00:01:00")]
		public TimeSpan ServiceMeterPollInterval { get => Get<TimeSpan>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("00:00:30")]
		public TimeSpan TruckLoadCyclePollInterval { get => Get<TimeSpan>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("00:01:00")]
		public TimeSpan PlantManagerCyclePollInterval { get => Get<TimeSpan>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("00:00:30")]
		public TimeSpan DozerPushCyclePollInterval { get => Get<TimeSpan>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("00:01:00")]
		public TimeSpan DefectReportPollInterval { get => Get<TimeSpan>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("00:01:00")]
		public TimeSpan PreStartResultPollInterval { get => Get<TimeSpan>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("00:00:10")]
		public TimeSpan MachinePosePollInterval { get => Get<TimeSpan>(); set => Set(value); }

		/// <summary>
		/// Named PollTime rather than PollInterval, but stored the same way as the intervals above,
		/// with 30 seconds as the default.
		/// </summary>
		[UserScopedSetting, DefaultSettingValue("00:00:30")]
		public TimeSpan TimedStatusHistoryPollTime { get => Get<TimeSpan>(); set => Set(value); }

		/// <summary>
		/// OperatorMessageHistoryPollController ignores a message's UtcLastModified when UtcSent is
		/// later by more than this value. With the 5-minute default, sent 12:10 and modified 12:04
		/// differ by 6 minutes, so a warning is traced and the stored last modified time stays
		/// unchanged, while modified 12:06 (4 minutes) is accepted.
		/// </summary>
		[UserScopedSetting, DefaultSettingValue("00:05:00")]
		public TimeSpan MaxNegativeLatency { get => Get<TimeSpan>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("00:00:10")]
		public TimeSpan QueryTimeWarningThreshold { get => Get<TimeSpan>(); set => Set(value); }

		/// <summary>
		/// The six Show*OnEventNavigator flags from here to ShowVendorOnEventNavigator all default
		/// to True.
		/// </summary>
		[UserScopedSetting, DefaultSettingValue("True")]
		public bool ShowCategoryOnEventNavigator { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("True")]
		public bool ShowDescriptionOnEventNavigator { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("True")]
		public bool ShowDeviceOnEventNavigator { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("True")]
		public bool ShowEventTypeOnEventNavigator { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("True")]
		public bool ShowSeverityOnEventNavigator { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("True")]
		public bool ShowVendorOnEventNavigator { get => Get<bool>(); set => Set(value); }

		/// <summary>
		/// This flag and the two timeline record flags after it start as False.
		/// </summary>
		[UserScopedSetting, DefaultSettingValue("False")]
		public bool ShowDisabledDevicesInReplayMode { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("False")]
		public bool ShowDisabledTimedStatusRecordsOnTimeline { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("False")]
		public bool ShowMiscTimedStatusRecordsOnTimeline { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("True")]
		public bool ShowParentGeofenceNames { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("True")]
		public bool ShowParentMaterialNames { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("False")]
		public bool ShowPreStartViewsOnMasterDataEditor { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("True")]
		public bool ShowServiceMeterReadingsOnTimeline { get => Get<bool>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("False")]
		public bool UseSystemWebProxy { get => Get<bool>(); set => Set(value); }

		/// <summary>
		/// Double defaults such as "0.3" are converted to the property type when a setting with no
		/// saved value is first read.
		/// </summary>
		[UserScopedSetting, DefaultSettingValue("0.3")]
		public double GeofenceFillBrushOpacity { get => Get<double>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("14")]
		public double GeofenceMapOverlayFontSize { get => Get<double>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("1000")]
		public int MaxNumberOfVerticesPerGeofence { get => Get<int>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("0.1")]
		public double OnGradeRange { get => Get<double>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("30")]
		public double PositionHistoryLatencyThreshold { get => Get<double>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("80")]
		public double PositionSpeedMapOverlayMaxSpeed { get => Get<double>(); set => Set(value); }

		/// <summary>
		/// The property name is the storage key through CallerMemberName, so renaming this property
		/// would leave a user's value saved under the old name unread.
		/// </summary>
		[UserScopedSetting, DefaultSettingValue("10")]
		public int EventHeatMapOverlaySettingsSatuationNumber { get => Get<int>(); set => Set(value); }

		[UserScopedSetting, DefaultSettingValue("80")]
		public int ManagePamsWebPort { get => Get<int>(); set => Set(value); }

		/// <summary>
		/// Each colour is a string setting paired with a read-only Color property that has no
		/// settings attribute. Only the string is saved, and setting it raises PropertyChanged for
		/// the *Code name alone, not for the Color property.
		/// </summary>
		[UserScopedSetting, DefaultSettingValue("#FF1E3C64")]
		public string DefaultGeofenceBorderColorCode { get => Get<string>(); set => Set(value); }
		/// <summary>
		/// The code is parsed again on every read, so a changed code appears the next time this
		/// property is read.
		/// </summary>
		public Color DefaultGeofenceBorderColor => ToColor(DefaultGeofenceBorderColorCode);

		[UserScopedSetting, DefaultSettingValue("#FF4682B4")]
		public string DefaultGeofenceFillColorCode { get => Get<string>(); set => Set(value); }
		public Color DefaultGeofenceFillColor => ToColor(DefaultGeofenceFillColorCode);

		[UserScopedSetting, DefaultSettingValue("#FF808080")]
		public string DisabledGeofenceFillColorCode { get => Get<string>(); set => Set(value); }
		public Color DisabledGeofenceFillColor => ToColor(DisabledGeofenceFillColorCode);

		[UserScopedSetting, DefaultSettingValue("#FFFFD700")]
		public string HighlightedGeofenceFillColorCode { get => Get<string>(); set => Set(value); }
		public Color HighlightedGeofenceFillColor => ToColor(HighlightedGeofenceFillColorCode);

		[UserScopedSetting, DefaultSettingValue("#FFFFFFFF")]
		public string GeofenceTextColorCode { get => Get<string>(); set => Set(value); }
		public Color GeofenceTextColor => ToColor(GeofenceTextColorCode);

		[UserScopedSetting, DefaultSettingValue("#FFFFFF00")]
		public string SelectedGeofenceTextColorCode { get => Get<string>(); set => Set(value); }
		public Color SelectedGeofenceTextColor => ToColor(SelectedGeofenceTextColorCode);

		/// <summary>
		/// Every default code here starts with alpha FF, so all the default colours are fully
		/// opaque.
		/// </summary>
		[UserScopedSetting, DefaultSettingValue("#FFFF0000")]
		public string SelectedGeofenceVertexColorCode { get => Get<string>(); set => Set(value); }
		public Color SelectedGeofenceVertexColor => ToColor(SelectedGeofenceVertexColorCode);

	}
}
