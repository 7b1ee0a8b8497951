/*
 * Holds a layer's data format and inner XML, plus a default info file name shared by all layers.
 */
using System;

namespace valtaZo.Sylar.SiteMap.Infrastructure {
	public class LayerInfo {
		public static String DefaultFilename = "info.xml";

		public String DataFormat { get; set; }
		private String ImporterAssemblyQualifiedName { get; set; }
		public String InnerXml { get; set; }

		public LayerInfo() {}
	}
}
