/*
 * Shared string keys for Prism regions, so code that registers views and code that navigates can
 * use one constant per region.
 */
namespace valtaZo.Sylar.Modules.MachineGuidance {
	public static class MachineGuidanceModuleRegionNames {
		public const string DesignFileImporterRegion = "DesignProjectImporterRegion";
		public const string DesignProjectManagerRegion = "DesignProjectManagerRegion";
		public const string AssignmentManagerRegion = "AssignmentManagerRegion";
	}
}
