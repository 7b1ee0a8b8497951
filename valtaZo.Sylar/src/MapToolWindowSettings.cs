/*
 * Serializable snapshot of a map tool window: its restore bounds, window and full-screen state,
 * panel and basemap visibility, spatial reference id, view state and per-overlay settings.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml.Serialization;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar
{
	[Serializable]
	public class MapToolWindowSettings
	{

		public Rect RestoreBounds { get; set; }

		public WindowState WindowState { get; set; }

		public bool IsFullScreen { get; set; }

		public bool IsMinimapPanelVisible { get; set; }

		/// <summary>
		/// Is the default basemap visible?
		/// </summary>
		public bool IsBaseMapVisible { get; set; }

		public long Srid { get; set; }

		public ViewState ViewState { get; set; }

		public List<MapOverlaySettings> OverlaySettings { get; set; }
	}
}
