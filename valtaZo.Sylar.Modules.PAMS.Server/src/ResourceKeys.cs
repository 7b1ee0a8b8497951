/*
 * Holds the string keys this module uses to name presentation resources such as geometries,
 * brushes, tooltips, context menus, templates, styles and converters. Each field is only a string,
 * and any lookup made with it matches on that exact value, including case, not on the field name.
 * Most values are the field name without its trailing "Key", but several are not, so read the
 * value itself before reusing or changing one.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server{
    public static class ResourceKeys
    {
		/// <summary>
		/// nameof yields "MetersToUnitOfLengthConverter", so renaming this field also changes the
		/// key value.
		/// </summary>
		public static readonly string MetersToUnitOfLengthConverter = nameof(MetersToUnitOfLengthConverter);

		/// <summary>
		/// These start-geometry values are spelled "Geoemtry", while the end-geometry value below
		/// uses "Geometry". Lookups match these strings exactly, so each value must stay as written
		/// to keep finding its resource.
		/// </summary>
		public static readonly string ProximitiEventStartGeometryKey = "PamsServerProximitiEventStartGeoemtry";
        public static readonly string RoadConditionEventStartGeometryKey = "PamsServerRoadConditionEventStartGeoemtry";
        public static readonly string EventStartGeometryKey = "PamsServerEventStartGeoemtry";
        public static readonly string EventEndGeometryKey = "PamsServerEventEndGeometry";
        /// <summary>
        /// Event and position keys carry the "PamsServer" prefix in their values but not in their
        /// field names.
        /// </summary>
        public static readonly string EventBorderBrushKey = "PamsServerEventBorderBrush";
        public static readonly string PositionToolTipKey = "PamsServerPositionToolTip";
        public static readonly string PositionContextMenuKey = "PamsServerPositionContextMenu";
        public static readonly string EventToolTipKey = "PamsServerEventToolTip";
        public static readonly string EventContextMenuKey = "PamsServerEventContextMenu";
        public static readonly string ActiveEventContextMenuKey = "PamsServerActiveEventContextMenu";
		/// <summary>
		/// The timed status record tooltip keys below have no "PamsServer" prefix. Their values are
		/// the field name without "Key", and the host and PAMS uptime values are shortened further
		/// to "HostUpStatusRecordToolTip" and "PamsUpStatusRecordToolTip".
		/// </summary>
		public static readonly string HostUpTimeTimedStatusRecordToolTipKey = "HostUpStatusRecordToolTip";
		public static readonly string PamsUpTimeTimedStatusRecordToolTipKey = "PamsUpStatusRecordToolTip";
		public static readonly string ActivityTimedStatusRecordToolTipKey = "ActivityTimedStatusRecordToolTip";
		public static readonly string DelayTimedStatusRecordToolTipKey = "DelayTimedStatusRecordToolTip";
        public static readonly string OperatorTimedStatusRecordToolTipKey = "OperatorTimedStatusRecordToolTip";
		public static readonly string UtilisationRecordToolTipKey = "UtilisationRecordToolTip";
        public static readonly string ProductionStateRecordToolTipKey = "ProductionStateRecordToolTip";
        public static readonly string WorkingStateRecordToolTipKey = "WorkingStateRecordToolTip";
        /// <summary>
        /// The service meter reading and pre-start result tooltips use the "PamsServer" prefix
        /// again.
        /// </summary>
        public static readonly string ServiceMeterReadingToolTipKey = "PamsServerServiceMeterReadingToolTip";
		public static readonly string PreStartResultToolTipKey = "PamsServerPreStartResultToolTip";
        public static readonly string TimedStatusRecordToolTipKey = "TimedStatusRecordToolTip";
        /// <summary>
        /// The cycle and timed status record tooltip and context menu keys use no prefix.
        /// </summary>
        public static readonly string TimedStatusRecordContextMenuKey = "TimedStatusRecordContextMenu";
        public static readonly string PlantManagerCycleToolTipKey = "PlantManagerCycleToolTip";
        public static readonly string PlantManagerCycleContextMenuKey = "PlantManagerCycleContextMenu";
        public static readonly string DozerPushCycleToolTipKey = "DozerPushCycleToolTip";
        public static readonly string DozerPushCycleContextMenuKey = "DozerPushCycleContextMenu";

        /// <summary>
        /// Brush keys have no prefix; each value is its field name without the final "Key".
        /// </summary>
        public static readonly string ActivityDelayBrushKey = "ActivityDelayBrush";
        public static readonly string MiscTimedStatusRecordBackgroundBrushKey = "MiscTimedStatusRecordBackgroundBrush";
        public static readonly string HostUpTimeTimedStatusRecordBackgroundBrushKey = "HostUpTimeTimedStatusRecordBackgroundBrush";
        public static readonly string PamsUpTimeTimedStatusRecordBackgroundBrushKey = "PamsUpTimeTimedStatusRecordBackgroundBrush";
        public static readonly string OperatorTimedStatusRecordBackgroundBrushKey = "OperatorTimedStatusRecordBackgroundBrush";
        public static readonly string ActivityTimedStatusRecordBackgroundBrushKey = "ActivityTimedStatusRecordBackgroundBrush";
        public static readonly string DelayTimedStatusRecordBackgroundBrushKey = "DelayTimedStatusRecordBackgroundBrush";
		public static readonly string WorkingUtilisationBrushKey = "WorkingUtilisationBrush";
		public static readonly string IdleUtilisationBrushKey = "IdleUtilisationBrush";
		public static readonly string OffUtilisationBrushKey = "OffUtilisationBrush";
        /// <summary>
        /// Template, style and converter keys follow the same pattern: the field name minus "Key",
        /// with no prefix.
        /// </summary>
        public static readonly string DataCellControlTemplateKey = "DataCellControlTemplate";
        public static readonly string DateTimeDataTemplateKey = "DateTimeDataTemplate";
        public static readonly string TableViewScrollViewerControlTemplateKey = "TableViewScrollViewerControlTemplate";
        public static readonly string DataGridControlRowStyleKey = "DataGridControlRowStyle";
        public static readonly string DoubleToStringConverterKey = "DoubleToStringConverter";
        public static readonly string DataGridLightIndicatorKey = "DataGridLightIndicator";
        public static readonly string DataGridLightIndicatorDefaultKey = "DataGridLightIndicatorDefault";
        public static readonly string DoubleToPercentageConverterKey = "DoubleToPercentageConverter";
        /// <summary>
        /// This converter key keeps the upper-case "SMU" exactly as written in the value.
        /// </summary>
        public static readonly string SMUDoubleToStringConverterKey = "SMUDoubleToStringConverter";
        public static readonly string EventTickerItemTemplateKey = "EventTickerItemTemplate";
        public static readonly string BrakeTemperatureToFillConverterKey = "BrakeTemperatureToFillConverter";
        public static readonly string PressureToFillConverterKey = "PressureToFillConverter";
        public static readonly string BoostPressureToFillConverterKey = "BoostPressureToFillConverter";
        public static readonly string TyrePressureToFillConverterKey = "TyrePressureToFillConverter";
        public static readonly string RelativeConverterKey = "RelativeConverter";
        public static readonly string DoubleToHourLinearConverterKey = "DoubleToHourLinearConverter";
        public static readonly string UtcToLocalConverterKey = "UtcToLocalConverter";

        /// <summary>
        /// Unlike the brushes above, this value keeps the "Key" suffix, so it cannot be derived by
        /// trimming the field name.
        /// </summary>
        public static readonly string DozerPushCycleDefaultBrushKey = "DozerPushCycleDefaultBrushKey";

		/// <summary>
		/// From here on the fields are static but not readonly, so any code can assign a different
		/// string at run time, and later lookups through the field use that new value.
		/// </summary>
		public static string SquareNuclearThumbStyleKey = "SquareNuclearThumbStyle";
        public static string DeepThumbStyleKey = "DeepThumbStyle";
        public static string GroupExpanderToggleButtonTemplateKey = "GroupExpanderToggleButtonTemplate";
        /// <summary>
        /// These two values also keep the "Key" suffix of their field names.
        /// </summary>
        public static string ColumnManagerCellTemplateKey = "ColumnManagerCellTemplateKey";
        public static string GroupHeaderControlTemplateKey = "GroupHeaderControlTemplateKey";
        public static string BlackCheckboxStyleKey = "BlackCheckboxStyle";
        public static string ThinToggleButtonKey = "ThinToggleButton";
        public static string ComboBoxBlackTextBoxKey = "ComboBoxBlackTextBox";
        public static string ComboBoxBlackStyleKey = "ComboBoxBlackStyle";
        /// <summary>
        /// The Xceed keys, here and on the two picker styles below, also follow the
        /// name-minus-"Key" pattern.
        /// </summary>
        public static string XceedDropDownBlackStyleKey = "XceedDropDownBlackStyle";
        public static string BlackRepeaterButtonTemplateKey = "BlackRepeaterButtonTemplate";
        public static string ButtonSpinnerControlTemplateKey = "ButtonSpinnerControlTemplate";
        public static string IntegerUpdownTemplateKey = "IntegerUpdownTemplate";
        public static string XceedTimePickerBlackStyleKey = "XceedTimePickerBlackStyle";
        public static string XceedDateTimePickerBlackStyleKey = "XceedDateTimePickerBlackStyle";
        public static string TextBoxBlackStyleKey = "TextBoxBlackStyle";
    }
}
