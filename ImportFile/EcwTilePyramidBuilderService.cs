/*
 * Cuts an ECW image into a quadtree tile pyramid, reading each tile straight from the file at the
 * resolution of its layer. BuildPyramid opens the file and writes an initial pyramid info file. It
 * then recurses depth first from the upper layer down to layer 0, writing each tile, reporting
 * progress and rewriting the info as layers complete.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using EcwSdkNet;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.ImportFile {
	internal class EcwTilePyramidBuilderService : MapTilePyramidBuilderService {
		private unsafe void GenerateMapTiles(BuildPyramidQuery query, BuildPyramidResult result, FileView fileView, int layer,
		                                     int x0, int y0, AsyncOperation asyncOp) {
			// Checked on every call, so a cancel stops the walk before the next tile is read.
			if (TaskCanceled(asyncOp.UserSuppliedState)) return;

			// The number of source pixels covered by one tile side at this layer, for example 256
			// * 2^2 = 1024 at layer 2.
			int radius = (int)(result.Info.TileWidth * Math.Pow(2, layer));
			
			int ecwx1 = Math.Min(result.Info.OriginalBitmapWidth - 1, ((x0 + radius) - 1));
			int ecwy1 = Math.Min(result.Info.OriginalBitmapHeight - 1, ((y0 + radius) - 1));

			// The output size scales the clipped region by TileWidth / radius, so edge tiles come
			// out smaller. With width 1500, layer 2 and x0 1024, ecwx1 is 1499 and ecwN is
			// ceil(476 / 1024 * 256) = 119.
			int ecwN = (int)Math.Ceiling(((double)(ecwx1 - x0 + 1) / (double)(radius) * result.Info.TileWidth));
			int ecwM = (int)Math.Ceiling(((double)(ecwy1 - y0 + 1) / (double)(radius) * result.Info.TileWidth));

			fileView.SetFileView((UInt32)x0, (UInt32)y0, (UInt32)ecwx1, (UInt32)ecwy1, (UInt32)ecwN, (UInt32)ecwM);
			
			// Three bytes per BGR pixel, stored row after row; rows left unread after a failed
			// line stay zero.
			var pixels = new byte[ecwN * ecwM * 3];
			BitmapSource bitmap;

			fixed (byte* bufferIntPtr = pixels) {
				for (int line = 0; line < ecwM; line++) {
					if (!fileView.ReadViewLineBGR((IntPtr)(bufferIntPtr + (line * ecwN * 3)))) {
						break;
					}
				}
			}
			bitmap = BitmapSource.Create(ecwN, ecwM, 96, 96, PixelFormats.Bgr24, null, pixels, ecwN * 3);

			EmitTile(query.DestinationFolder, bitmap, layer, x0, y0, result);

			ReportProgressMethod(result, asyncOp);

			//update layer info once more
			if (layer == result.Info.UpperLayer) {
				// Once the top-layer tile is written, the info is rewritten so that this layer is
				// recorded as the lowest one present.
				result.Info.LowerLayer = layer;
				EmitInfo(query.DestinationFolder, result.Info);
			}

			if (layer > 0) {
				// Each child covers half the radius, and the loops visit up to four children,
				// clipped to the image. For example, y0 1024, height 1500 and radius 1024 give
				// yMax 476, so there is only one child row.
				var cellWidth = (int)(query.TileWidth * Math.Pow(2, layer - 1));

				var yMax = Math.Min(radius, result.Info.OriginalBitmapHeight - y0);
				int y = 0;
				while (y < yMax) {
					var xMax = Math.Min(radius, result.Info.OriginalBitmapWidth - x0);
					int x = 0;
					while (x < xMax) {
						GenerateMapTiles(query, result, fileView, layer - 1, x0 + x, y0 + y, asyncOp);
						x += cellWidth;
					}
					y += cellWidth;
				}
			}
		}

		protected override BuildPyramidResult BuildPyramid(BuildPyramidQuery query, AsyncOperation asyncOp) {
			var result = new BuildPyramidResult();

			using (var fileView = EcwSdkWrapper.OpenFileView(query.SourceFilename, true)) {
				var originalBitmapWidth = (int)fileView.Info.SizeX;
				var originalBitmapHeight = (int)fileView.Info.SizeY;

				result.TotalNumberOfTiles = CalculateNumberOfTiles(originalBitmapWidth, originalBitmapHeight, query.TileWidth);

				result.Info = new MapTilePyramidInfo() {
					OriginalBitmapWidth = originalBitmapWidth,
					OriginalBitmapHeight = originalBitmapHeight,
					TileWidth = query.TileWidth,
					LowerLayer = -1,
					UpperLayer = -1,
					BitmapExtension = "jpg"
				};

				Directory.CreateDirectory(query.DestinationFolder);

				EmitInfo(query.DestinationFolder, result.Info);

				//the recursion will start at the upper layer and descend to the lower layer
				result.Info.UpperLayer = CalculateNumberOfLayers(originalBitmapWidth, originalBitmapHeight, query.TileWidth) - 1;

				GenerateMapTiles(query, result, fileView, result.Info.UpperLayer, 0, 0, asyncOp);

				result.Info.LowerLayer = 0;
				EmitInfo(query.DestinationFolder, result.Info);
			}

			return result;
		}
	}
}
