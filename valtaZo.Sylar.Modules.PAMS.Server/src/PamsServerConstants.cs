/*
 * Holds shared display strings for window headers and the events tab, and groups PAMS device types
 * into loader, truck and dozer sets.
 */
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server {
	public static class PamsServerConstants {
		public static string DataEditorWindowHeader = "iControl Data Editor";
		public static string EventsHistoryTabName = "Events";
		public static string MasterDataEditorWindowHeader = "iControl Master Data Editor";
		public static string GeneralDashboardWindowHeader = "iControl PAMS Dashboard";
		/// <summary>
		/// Six loader types. No type here appears in the truck or dozer arrays.
		/// </summary>
		public static PAMSDeviceType[] LoaderDeviceTypes = new[] {
			PAMSDeviceType.Excavator,
			PAMSDeviceType.Shovel,
			PAMSDeviceType.WheelLoader,
			PAMSDeviceType.FixedLoader,
			PAMSDeviceType.Dragline,
			PAMSDeviceType.SurfaceMiner
		};
		public static PAMSDeviceType[] TruckDeviceTypes = new[] {
			PAMSDeviceType.HeavyTruck
		};
		public static PAMSDeviceType[] DozerDeviceTypes = new[] {
			PAMSDeviceType.Dozer,
			PAMSDeviceType.WheelDozer
		};
	}
}
