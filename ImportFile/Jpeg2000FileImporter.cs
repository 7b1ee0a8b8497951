/*
 * Imports JPEG 2000 images as a bitmap tile pyramid by wrapping an ECW pyramid builder service in
 * the asynchronous importer interface. The constructor subscribes to the service's progress and
 * completion events, and the handlers re-raise them as ImportProgressChanged and ImportCompleted.
 * Metadata comes from opening the file through the ECW wrapper. The synchronous Import always
 * throws, so callers must use ImportAsync and, if needed, CancelAsync.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.IO;
using System.Windows;

using EcwSdkNet;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.SiteMap.Infrastructure;

namespace valtaZo.Sylar.ImportFile
{
    /// <summary>
    /// Imports JPEG2000 files
    /// </summary>
    public class Jpeg2000FileImporter : IAsyncLayerDataImporter
    {
        public Jpeg2000FileImporter()
        {
            _service.BuildPyramidProgressChanged += _pyramidBuilderService_BuildPyramidProgressChanged;
            _service.BuildPyramidCompleted += _pyramidBuilderService_BuildPyramidCompleted;
        }

        #region Standard property names

        /// <summary>
        /// Holds the query of the latest ImportAsync call. It is also the user state given to the
        /// service, so CancelAsync targets only that latest build.
        /// </summary>
        private BuildPyramidQuery _query;
        private BuildPyramidResult _lastResult;
        private readonly EcwTilePyramidBuilderService _service = 
            new EcwTilePyramidBuilderService();

        public static string FILE_TYPE_DESCRIPTION =
            "JPEG 2000 Files";
        public static string FILTER =
            "*.jp2;*.j2k;*.j2c;*.jpc;*.jpx;*.jpf";
        public static string LAYER_TYPE = "bitmap-tile-pyramid";

        #endregion
     
        /// <summary>
        /// Raises ImportProgressChanged only when there is a subscriber, passing on the service's
        /// percentage and user state.
        /// </summary>
        private void OnProgressChanged(ProgressChangedEventArgs e)
        {
            if (ImportProgressChanged != null)
            {
                ImportProgressChanged(this, e);
            }
        }

        private void OnImportCompleted(AsyncCompletedEventArgs e)
        {
            if (ImportCompleted != null)
            {
                ImportCompleted(this, e);
            }
        }

        public bool CanImport(string path)
        {
            string extensionWithDot = Path.GetExtension(path).ToLower();

            // Derives the accepted extensions from the filter, so "*.jp2;*.j2k" becomes ".jp2" and
            // ".j2k". These are compared with the lower-cased extension, so "MAP.JP2" matches.
            return Filter.Replace("*","").ToLower().Split(';').Contains(extensionWithDot);
        }

        public void ExtractMetadata(string path, MapLayerInfo info)
        {
            info.Format = LAYER_TYPE;

            using (var fileView = EcwSdkWrapper.OpenFileView(path, true))
            {
                info.OriginalBitmapWidth = fileView.Info.SizeX;
                info.OriginalBitmapHeight = fileView.Info.SizeY;

                info.BoundingBox = new BoundingBox();

                // With known cell units, the box runs from the origin by size times cell
                // increment. A 1000-pixel-wide image with origin X 500 and increment 2 ends at X
                // 2500.
                if (fileView.Info.CellSizeUnit != CellSizeUnits.Unknown)
                {
                    info.BoundingBox.UpperLeft = new Point(fileView.Info.OriginX, fileView.Info.OriginY);
                    info.BoundingBox.LowerRight =
                        new Point(
                            fileView.Info.OriginX + fileView.Info.SizeX * fileView.Info.CellIncrementX,
                            fileView.Info.OriginY + fileView.Info.SizeY * fileView.Info.CellIncrementY
                        );
                }
                else
                {
                    // Without georeferencing, pixel coordinates are used with the origin at the
                    // bottom left, so the upper left corner is (0, height) and the lower right is
                    // (width, 0).
                    info.BoundingBox.UpperLeft = new Point(0, fileView.Info.SizeY);
                    info.BoundingBox.LowerRight = new Point(fileView.Info.SizeX, 0);
                }
            }
        }

        public void Import(string path, string destinationFolder)
        {
            throw new NotSupportedException("JPEG 2000 files can only be imported asynchronously.");
        }

        public void ImportAsync(string path, string destinationFolder, object userState)
        {
            // Create a map tile pyramid out of the jpeg2000 file
            _query = new BuildPyramidQuery();
            _query.SourceFilename = path;
            _query.DestinationFolder = destinationFolder;

            // Tiles are 256 pixels wide. The query is passed as both the request and the user
            // state, which CancelAsync relies on.
            _query.TileWidth = 256; 
            _service.BuildPyramidAsync(_query, _query);
        }

        public void CancelAsync(object userState)
        {
            _service.CancelAsync(_query);
        }

        private void _pyramidBuilderService_BuildPyramidProgressChanged(object sender, BuildPyramidProgressChangedEventArgs e)
        {
            OnProgressChanged(new ProgressChangedEventArgs(e.ProgressPercentage, e.UserState));
        }

        /// <summary>
        /// Forwards error, cancellation flag and user state unchanged, so the subscriber can tell
        /// failure, cancel and success apart.
        /// </summary>
        private void _pyramidBuilderService_BuildPyramidCompleted(object sender, BuildPyramidCompletedEventArgs e)
        {
            _lastResult = e.Result;
            OnImportCompleted(new AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
        }

        #region ILayerDataImporter Members

        public string FileType
        {
            get { return FILE_TYPE_DESCRIPTION; }
        }

        public string Filter
        {
            get
            {
                return FILTER;
            }
        }

        public string LayerType
        {
            get { return LAYER_TYPE; }
        }

        #endregion

        #region IAsyncLayerDataImporter Members

        public event EventHandler<ProgressChangedEventArgs> ImportProgressChanged ;
        public event AsyncCompletedEventHandler ImportCompleted ;

        #endregion
    }
}
