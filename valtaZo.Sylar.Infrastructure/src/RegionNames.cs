/*
 * Provides fixed string names under which views are placed into parts of the user interface, so
 * every caller uses the same text. Lookups match the string value, not the field name, and a few
 * fields hold text that differs from their own name.
 */
namespace valtaZo.Sylar.Infrastructure
{
    /// <summary>
    /// Static readonly rather than const, so consuming assemblies read each value at run time
    /// instead of copying it in at compile time; for the same reason these fields cannot be used as
    /// attribute arguments.
    /// </summary>
    public static class RegionNames
    {
        public static readonly string MainMenuRegion = "MainMenuRegion";
        public static readonly string ViewMenuRegion = "ViewMenuRegion";
        public static readonly string ToolsMenuRegion = "ToolsMenuRegion";
        public static readonly string HelpMenuRegion = "HelpMenuRegion";
        public static readonly string NavigatorRegion = "NavigatorRegion";
        public static readonly string ToolsRegion = "ToolsRegion";
        public static readonly string MapRegion = "MapRegion";
        public static readonly string MapNavigatorRegion = "MapNavigatorRegion";
        /// <summary>
        /// BaseMapRegion holds "MapBaseRegion", so any code that registers or finds this region by
        /// literal text must use that string, not the field name.
        /// </summary>
        public static readonly string BaseMapRegion = "MapBaseRegion";
        public static readonly string MapOverlayRegion = "MapOverlayRegion";
        public static readonly string MapOverlaySettingsRegion = "MapOverlaySettingsRegion";
        public static readonly string MapSummaryRegion = "MapSummaryRegion";
        public static readonly string MapContextMenuRegion = "MapContextMenuRegion";
        public static readonly string MinimapRegion = "MinimapRegion";
        public static readonly string DiagnosticsRegion = "DiagnosticsRegion";
        public static readonly string SettingsRegion = "SettingsRegion";
        public static readonly string PreferencesRegion = "PreferencesRegion";
        /// <summary>
        /// MeasurementResultRegion holds "MeasureRegion", and UnitTimelineSummaryRegion further
        /// down holds "UnitSummaryRegion", so the same rule about matching the text applies to
        /// both.
        /// </summary>
        public static readonly string MeasurementResultRegion = "MeasureRegion";
        public static readonly string TimelineRegion = "TimelineRegion";
        public static readonly string TimelineSummaryRegion = "TimelineSummaryRegion";
        public static readonly string StatusRegion = "StatusRegion";
        public static readonly string AboutRegion = "AboutRegion";
        public static readonly string CreditRegion = "CreditRegion";
        public static readonly string PermissionsRegion = "PermissionsRegion";
        public static readonly string UnitDescriptionRegion = "UnitDescriptionRegion";
        public static readonly string UnitToolTipRegion = "UnitToolTipRegion";
        public static readonly string UnitContextMenuRegion = "UnitContextMenuRegion";
        public static readonly string UnitIconRegion = "UnitIconRegion";
        public static readonly string UnitMapIconRegion = "UnitMapIconRegion";
        public static readonly string UnitMapModelRegion = "UnitMapModelRegion";
        public static readonly string UnitMapModelTrayRegion = "UnitMapModelTrayRegion";
        public static readonly string UnitHeadingRegion = "UnitHeadingRegion";
        public static readonly string UnitMapHeadingRegion = "UnitMapHeadingRegion";
        public static readonly string UnitTimelineBackgroundRegion = "UnitTimelineBackgroundRegion";
        public static readonly string UnitTimelineRegion = "UnitTimelineRegion";
        public static readonly string UnitTimelineSummaryRegion = "UnitSummaryRegion";
        public static readonly string UnitTimelineToolsRegion = "UnitTimelineToolsRegion";
        /// <summary>
        /// Every value in this class is a distinct string, so no two fields name the same region.
        /// </summary>
        public static readonly string DashboardDataGridRegion = "DashboardDataGridRegion";
    }
}
