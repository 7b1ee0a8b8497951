/*
 * Holds the string names of the user-interface regions that this module's views are registered
 * into and looked up by, so code on both sides refers to these fields instead of repeating the
 * literals.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public static class ModuleRegionNames
    {
        /// <summary>
        /// These two are compile-time constants with a module prefix, so they can appear in
        /// attributes or switch cases; their values are copied into calling assemblies, which must
        /// be rebuilt if a value changes.
        /// </summary>
        public const string DataEditorsRegion = "PamsServer_DataEditors";
        public const string MasterDataEditorsRegion = "PamsServer_MasterDataEditors";

        /// <summary>
        /// The other names are static readonly fields, read at run time, and each value equals its
        /// field name except Diagnostics.
        /// </summary>
        public static readonly string DeviceHeadingRegion = "DeviceHeadingRegion";
        public static readonly string DeviceMapHeadingRegion = "DeviceMapHeadingRegion";
        public static readonly string DeviceTimelineRegion = "DeviceTimelineRegion";
        public static readonly string DeviceTimelineBackgroundRegion = "DeviceTimelineBackgroundRegion";

        public static readonly string GeneralDashboardColumnRegion = "GeneralDashboardColumnRegion";
        public static readonly string GeneralDashboardTickerRegion = "GeneralDashboardTickerRegion";
        public static readonly string DashboardDeviceTimelineRegion = "DashboardDeviceTimelineRegion";
        public static readonly string GeneralDashboardToolbarRegion = "GeneralDashboardToolbarRegion";

        public static readonly string DashboardSelectColumnMenuRegion = "DashboardSelectColumnMenuRegion";

        public static readonly string ProductionDashboardToolbarRegion = "ProductionDashboardToolbarRegion";
        public static readonly string ProductionDashboardBackgroundRegion = "ProductionDashboardBackgroundRegion";
        public static readonly string ProductionDashboardTimelineRegion = "ProductionDashboardTimelineRegion";
        public static readonly string ProductionChartRegion = "ProductionChartRegion";
        public static readonly string ProductionDashboardTopChartRegion = "ProductionDashboardTopChartRegion";
        public static readonly string ProductionDashboardStatusRegion = "ProductionDashboardStatusRegion";
        public static readonly string ProductionDashboardCircuitRegion = "ProductionDashboardCircuitRegion";
        public static readonly string ProductionStatusCardRegion = "ProductionStatusCardRegion";

        public static readonly string DeviceActiveInTimespanRegion = "DeviceActiveInTimespanRegion";
        public static readonly string DeviceActiveInTimespanBarRegion = "DeviceActiveInTimespanBarRegion";

        public static readonly string DashboardLoaderSummaryRegion = "DashboardLoaderSummaryRegion";

        /// <summary>
        /// This is the one name whose value differs from its field name, carrying a Pams prefix.
        /// </summary>
        public static readonly string Diagnostics = "PamsDiagnosticsRegion";
    }
}
