/*
 * Handles common raster image formats: it recognizes them by file extension, reads their pixel
 * size into the layer info, and imports them only asynchronously through a tile pyramid builder
 * service. The service's progress and completion events, wired in the constructor, are re-raised
 * as this importer's own events. A caller therefore subscribes here and starts the work with
 * ImportAsync.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.SiteMap.Infrastructure;

namespace valtaZo.Sylar.ImportFile {
	public class CommonGraphicsFileImporter : IAsyncLayerDataImporter {
		private static String FILE_TYPE_DESCRIPTION = "Common Graphic Files";
		private static String FILTER = "*.bmp;*.gif;*.jpg;*.png;*.tif;*.wmp";
		private static String LAYER_TYPE = "bitmap-tile-pyramid";

		private BuildPyramidQuery _query = null;

		private readonly IMapTilePyramidBuilderService _service = new MapTilePyramidBuilderService();

		//events
		public event EventHandler<ProgressChangedEventArgs> ImportProgressChanged;

		public event AsyncCompletedEventHandler ImportCompleted;

		//ctor
		public CommonGraphicsFileImporter() {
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
			// Compares the lower-cased extension with the filter patterns after the asterisks are
			// stripped. For example, "Map.PNG" gives ".png", which is in the list; a path with no
			// extension gives an empty string and never matches.
			var extension = Path.GetExtension(path).ToLower();
			return Filter.Replace("*", "").ToLower().Split(';').Contains(extension);
		}

		public void ExtractMetadata(String path, MapLayerInfo info) {
			info.Format = LAYER_TYPE;

			using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read)) {
				// Only the frame's pixel size is read. The bounding box is set in pixel units,
				// since no map coordinates are taken from the image here.
				var bmp = BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.None);

				info.OriginalBitmapWidth = (uint)bmp.PixelWidth;
				info.OriginalBitmapHeight = (uint)bmp.PixelHeight;

				info.BoundingBox = new BoundingBox(0d, bmp.PixelHeight, bmp.PixelWidth, 0d);
			}
		}

		public void Import(String path, String destinationFolder) {
			throw new NotSupportedException("Synchronous import is not supported; use ImportAsync.");
		}

		//IAsyncLayerDataImporter implementation
		public void ImportAsync(String path, String destinationFolder, Object userState) {
			// The query is kept in a field and also passed as the user state, so CancelAsync
			// cancels the most recent query whatever userState it receives. A second ImportAsync
			// replaces the query that can be cancelled.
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
