/*
 * Imports ECW raster files: it matches them by extension, reads size and georeferencing through
 * the ECW SDK wrapper to fill the layer info, and builds a tile pyramid asynchronously through an
 * ECW-specific builder service. The service events are hooked in the constructor and re-raised as
 * ImportProgressChanged and ImportCompleted, and the synchronous Import throws.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using EcwSdkNet;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.SiteMap.Infrastructure;

namespace valtaZo.Sylar.ImportFile {
	/// <summary>
	/// Imports/converts ECW files into a map layer.
	/// </summary>
	public class EcwFileImporter : IAsyncLayerDataImporter {
		public static String FILE_TYPE_DESCRIPTION = "ECW  - Enhanced Compressed Wavelet Files";
		public static String FILTER = "*.ecw";
		public static String LAYER_TYPE = "bitmap-tile-pyramid";

		private BuildPyramidQuery _query = null;
		/// <summary>
		/// Holds the BuildPyramidResult of the most recently completed build; it is assigned just
		/// before ImportCompleted is raised.
		/// </summary>
		private BuildPyramidResult _lastResult = null;

		private readonly EcwTilePyramidBuilderService _service = new EcwTilePyramidBuilderService();

		//events
		public event EventHandler<ProgressChangedEventArgs> ImportProgressChanged;

		public event AsyncCompletedEventHandler ImportCompleted;

		//ctor
		public EcwFileImporter() {
			_service.BuildPyramidProgressChanged += _pyramidBuilderService_BuildPyramidProgressChanged;
			_service.BuildPyramidCompleted += _pyramidBuilderService_BuildPyramidCompleted;
		}

		//event processing
		private void OnProgressChanged(ProgressChangedEventArgs e) {
			if (ImportProgressChanged != null) {
				ImportProgressChanged(this, e);
			}
		}

		private void OnImportCompleted(AsyncCompletedEventArgs e) {
			if (ImportCompleted != null) {
				ImportCompleted(this, e);
			}
		}

		//ILayerDataImporter implementation
		public Boolean CanImport(String path) {
			var extension = Path.GetExtension(path).ToLower();
			return Filter.Replace("*", "").ToLower().Split(';').Contains(extension);
		}

		public void ExtractMetadata(String path, MapLayerInfo info) {
			info.Format = LAYER_TYPE;

			// The file view is disposed when the block ends, so the file is released before the
			// method returns.
			using (var fileView = EcwSdkWrapper.OpenFileView(path, true)) {
				info.OriginalBitmapWidth = fileView.Info.SizeX;
				info.OriginalBitmapHeight = fileView.Info.SizeY;

				info.BoundingBox = new BoundingBox();

				// When the cell unit is known, the box is placed in map coordinates as origin plus
				// size times cell increment. For example, OriginX 1000, OriginY 5000, a size of
				// 2000 by 4000 and increments of 0.5 and -0.5 give a lower-right corner of (2000,
				// 3000).
				if (fileView.Info.CellSizeUnit != CellSizeUnits.Unknown) {
					info.BoundingBox.UpperLeft = new System.Windows.Point(fileView.Info.OriginX, fileView.Info.OriginY);
					info.BoundingBox.LowerRight =
						new System.Windows.Point(
							fileView.Info.OriginX + (fileView.Info.SizeX * fileView.Info.CellIncrementX),
							fileView.Info.OriginY + (fileView.Info.SizeY * fileView.Info.CellIncrementY));
				}
				else {
					// Without a cell unit the box falls back to pixel space, with the top edge at
					// the image height and the bottom at zero.
					info.BoundingBox.UpperLeft = new System.Windows.Point(0, fileView.Info.SizeY);
					info.BoundingBox.LowerRight = new System.Windows.Point(fileView.Info.SizeX, 0);
				}
			}
		}

		public void Import(String path, String destinationFolder) {
			throw new NotSupportedException("Synchronous import is not supported; use ImportAsync.");
		}

		//IAsyncLayerDataImporter implementation
		public void ImportAsync(String path, String destinationFolder, Object userState) {
			// The query doubles as the user state, so CancelAsync targets the latest import
			// regardless of its own argument.
			_query = new BuildPyramidQuery() {SourceFilename = path, DestinationFolder = destinationFolder, TileWidth = 256};

			_service.BuildPyramidAsync(_query, _query);
		}

		public void CancelAsync(Object userState) {
			_service.CancelAsync(_query);
		}

		//BuildPyramidService event processing
		private void _pyramidBuilderService_BuildPyramidProgressChanged(Object sender, BuildPyramidProgressChangedEventArgs e) {
			OnProgressChanged(new ProgressChangedEventArgs(e.ProgressPercentage, e.UserState));
		}

		private void _pyramidBuilderService_BuildPyramidCompleted(Object sender, BuildPyramidCompletedEventArgs e) {
			_lastResult = e.Result;
			OnImportCompleted(new AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
		}

		//common
		public String FileType {
			get { return FILE_TYPE_DESCRIPTION; }
		}

		public String Filter {
			get { return FILTER; }
		}

		public String LayerType {
			get { return LAYER_TYPE; }
		}
	}
}
