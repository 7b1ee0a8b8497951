/*
 * Cuts a source image into a pyramid of JPEG tiles on a worker thread, following the event-based
 * asynchronous pattern. BuildPyramidAsync registers the caller's task id with an AsyncOperation
 * and starts BuildPyramidWorker, which runs BuildPyramid. BuildPyramid opens the image, writes the
 * pyramid info and recurses through GenerateMapTiles from the coarsest layer down to layer 0. Each
 * tile posts a progress event and the end posts a completion event, both through the
 * AsyncOperation to the caller's synchronization context. The task-id dictionary is the shared
 * state: an entry means the task is live, and removing it makes TaskCanceled true, which stops the
 * recursion.
 */
using valtaZo.Sylar.Infrastructure;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;

namespace valtaZo.Sylar.ImportFile
{
    /// <summary>
    /// EmitTile, EmitInfo, BuildPyramid and InitializeDelegates are virtual; InitializeDelegates
    /// runs from this constructor, so an override executes before any subclass constructor body.
    /// </summary>
    public class MapTilePyramidBuilderService : IMapTilePyramidBuilderService
    {
        //is the corresponding class for building pyramid. Used to generate tiles into pyramidal structure.
        private SendOrPostCallback onProgressReportDelegate;
        /// <summary>
        /// Both callbacks are set in InitializeDelegates; CompletionMethod throws if the completion
        /// callback is null.
        /// </summary>
        private SendOrPostCallback onCompletedDelegate;
        /// <summary>
        /// Maps each caller task id to its AsyncOperation. Writes take the SyncRoot lock, and an id
        /// is removed on cancel or normal completion.
        /// </summary>
        private HybridDictionary userStateToLifetime = new HybridDictionary();

        public MapTilePyramidBuilderService()
        {
            InitializeDelegates();
        }

        /// <summary>
        /// Layers needed to halve the larger side down to one tile: 1000x600 with tileWidth 256
        /// gives ceil(log2(1000/256)) = 2, so 3 layers; an image no larger than one tile gives 1
        /// layer.
        /// </summary>
        protected int CalculateNumberOfLayers(int bitmapWidth, int bitmapHeight, int tileWidth)
        {
            double layersAboveBase = Math.Max(0.0, Math.Ceiling(Math.Log((double)Math.Max(bitmapWidth, bitmapHeight) / tileWidth) / Math.Log(2.0)));
            return 1 + (int)layersAboveBase;
        }

        protected int CalculateNumberOfTiles(int bitmapWidth, int bitmapHeight, int tileWidth)
        {
            // Width and height are passed swapped here, which gives the same count because only
            // their maximum is used.
            int layerCount = this.CalculateNumberOfLayers(bitmapHeight, bitmapWidth, tileWidth);
            int tileCount = 0;
            for (int index = layerCount - 1; index >= 0; --index)
            {
                int layerTileSize = (int)(tileWidth * Math.Pow(2.0, index));
                // Each layer covers tileWidth*2^index source pixels per tile: for 1000x600 at 256
                // this sums 1 + 2*2 + 4*3 = 17 tiles.
                tileCount += (int)(Math.Ceiling((double)bitmapHeight / layerTileSize) * Math.Ceiling((double)bitmapWidth / layerTileSize));
            }
            return tileCount;
        }

        protected string GenerateTileFilename(string destinationFolder, int layer, int x, int y, string extension)
        {
            // x and y are pixel offsets of the tile's region in the original image, not tile
            // indices.
            return Path.Combine(destinationFolder, string.Format("{0}_{1}_{2}.{3}", layer, x, y, extension));
        }

        protected virtual void EmitTile(string destinationFolder, BitmapSource source, int layer, int x, int y, BuildPyramidResult result)
        {
            // FileMode.Create overwrites an existing tile; the tile is always JPEG-encoded, with
            // the extension taken from result.Info.
            using (FileStream fileStream = new FileStream(this.GenerateTileFilename(destinationFolder, layer, x, y, result.Info.BitmapExtension), FileMode.Create))
            {
                new JpegBitmapEncoder()
                {
                    Frames = {
            BitmapFrame.Create (source)
          }
                }.Save(fileStream);
                fileStream.Flush();
                fileStream.Close();
            }
            // Counted only after the file is written; ReportProgressMethod divides this by the
            // precomputed total.
            ++result.TilesEmitted;
        }

        protected virtual void EmitInfo(string destinationFolder, MapTilePyramidInfo info)
        {
            info.Save(destinationFolder);
        }

        /// <summary>
        /// Depth-first: emits the tile for this region, then recurses into up to four child regions
        /// one layer finer, in row order.
        /// </summary>
        private void GenerateMapTiles(BuildPyramidQuery query, BuildPyramidResult result, BitmapSource source, int layer, int x0, int y0, bool cached, AsyncOperation asyncOp)
        {
            // Checked on every call, so a cancel stops the walk before the next tile.
            if (this.TaskCanceled(asyncOp.UserSuppliedState))
                return;
            if (layer == 0)
            {
                // At layer 0 the region is already at most tileWidth wide and is written unscaled.
                this.EmitTile(query.DestinationFolder, source, layer, x0, y0, result);
                this.ReportProgressMethod(result, asyncOp);
            }
            else
            {
                if (!cached)
                {
                    try
                    {
                        // Decodes the pixels into memory once, so crops and scales below reuse
                        // them; on failure the uncached source is kept and each child retries
                        // caching on its smaller crop.
                        source = new CachedBitmap(source, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                        cached = true;
                    }
                    catch
                    {
                        cached = false;
                    }
                }
                // Shrinks the region by 2^layer: at layer 2 with tileWidth 256, a 1024-pixel
                // region becomes a 256-pixel tile.
                BitmapSource scaledLayer = new TransformedBitmap(source, new System.Windows.Media.ScaleTransform(Math.Pow(2.0, -layer), Math.Pow(2.0, -layer)));
                this.EmitTile(query.DestinationFolder, scaledLayer, layer, x0, y0, result);
                this.ReportProgressMethod(result, asyncOp);
                // After the coarsest tile exists, the info file is rewritten to record that layer
                // as available.
                if (layer == result.Info.UpperLayer)
                {
                    result.Info.LowerLayer = layer;
                    this.EmitInfo(query.DestinationFolder, result.Info);
                }
                // Child regions are half this region's side: layer 2 at 256 gives 512-pixel
                // children.
                int childSize = (int)(query.TileWidth * Math.Pow(2.0, layer - 1));
                for (int y = 0; y < source.PixelHeight; y += childSize)
                {
                    for (int x = 0; x < source.PixelWidth; x += childSize)
                    {
                        // Regions on the right and bottom edges are clipped to the remaining
                        // pixels.
                        int width = Math.Min(childSize, source.PixelWidth - x);
                        int height = Math.Min(childSize, source.PixelHeight - y);
                        BitmapSource quadrant = new CroppedBitmap(source, new System.Windows.Int32Rect(x, y, width, height));
                        this.GenerateMapTiles(query, result, quadrant, layer - 1, x0 + x, y0 + y, cached, asyncOp);
                    }
                }
            }
        }

        protected virtual BuildPyramidResult BuildPyramid(BuildPyramidQuery query, AsyncOperation asyncOp)
        {
            BuildPyramidResult buildPyramidResult = new BuildPyramidResult();
            // The frame is decoded lazily, so the stream must stay open until all tiles are
            // generated.
            using (FileStream fileStream = new FileStream(query.SourceFilename, FileMode.Open, FileAccess.Read))
            {
                BitmapFrame bitmapFrame = BitmapFrame.Create(fileStream, BitmapCreateOptions.None, BitmapCacheOption.None);
                int pixelWidth = bitmapFrame.PixelWidth;
                int pixelHeight = bitmapFrame.PixelHeight;
                // The total is fixed before any tile so progress percentages have a denominator.
                buildPyramidResult.TotalNumberOfTiles = this.CalculateNumberOfTiles(pixelWidth, pixelHeight, query.TileWidth);
                buildPyramidResult.Info = new MapTilePyramidInfo()
                {
                    OriginalBitmapWidth = pixelWidth,
                    OriginalBitmapHeight = pixelHeight,
                    TileWidth = query.TileWidth,
                    LowerLayer = -1,
                    UpperLayer = -1,
                    BitmapExtension = "jpg"
                };
                Directory.CreateDirectory(query.DestinationFolder);
                // The first info file records layers -1/-1, marking that no tiles exist yet.
                this.EmitInfo(query.DestinationFolder, buildPyramidResult.Info);
                buildPyramidResult.Info.UpperLayer = this.CalculateNumberOfLayers(pixelWidth, pixelHeight, query.TileWidth) - 1;
                this.GenerateMapTiles(query, buildPyramidResult, bitmapFrame, buildPyramidResult.Info.UpperLayer, 0, 0, false, asyncOp);
                // Set once the recursion returns, marking all layers down to 0 as written.
                buildPyramidResult.Info.LowerLayer = 0;
                this.EmitInfo(query.DestinationFolder, buildPyramidResult.Info);
            }
            return buildPyramidResult;
        }

        private void Completed(object operationState)
        {
            BuildPyramidCompletedEventArgs e = operationState as BuildPyramidCompletedEventArgs;
            this.OnBuildPyramidCompleted(e);
        }

        private void ReportProgress(object state)
        {
            BuildPyramidProgressChangedEventArgs e = state as BuildPyramidProgressChangedEventArgs;
            this.OnBuildPyramidProgressChanged(e);
        }

        /// <summary>
        /// True both after CancelAsync and after completion, since either removes the id.
        /// </summary>
        protected bool TaskCanceled(object taskId)
        {
            return this.userStateToLifetime[taskId] == null;
        }

        /// <summary>
        /// Unknown ids are ignored; removing the entry is the whole cancel signal, picked up by
        /// GenerateMapTiles.
        /// </summary>
        public void CancelAsync(object taskId)
        {
            AsyncOperation asyncOperation = this.userStateToLifetime[taskId] as AsyncOperation;
            if (asyncOperation == null)
                return;
            lock (this.userStateToLifetime.SyncRoot)
                this.userStateToLifetime.Remove(taskId);
        }

        private void CompletionMethod(BuildPyramidResult result, Exception exception, bool canceled, AsyncOperation asyncOp)
        {
            if (this.onCompletedDelegate == null)
                throw new NullReferenceException("onCompletedDelegate");
            // On cancel the entry was already removed by CancelAsync.
            if (!canceled)
            {
                lock (this.userStateToLifetime.SyncRoot)
                    this.userStateToLifetime.Remove(asyncOp.UserSuppliedState);
            }
            BuildPyramidCompletedEventArgs eventArgs = new BuildPyramidCompletedEventArgs(result, exception, canceled, asyncOp.UserSuppliedState);
            // PostOperationCompleted ends the AsyncOperation, so no progress can be posted for it
            // afterwards.
            asyncOp.PostOperationCompleted(this.onCompletedDelegate, eventArgs);
        }

        protected void ReportProgressMethod(BuildPyramidResult result, AsyncOperation asyncOp)
        {
            // Integer percentage: 5 of 17 tiles gives 500 / 17 = 29.
            int percentage = result.TilesEmitted * 100 / result.TotalNumberOfTiles;
            BuildPyramidProgressChangedEventArgs eventArgs = new BuildPyramidProgressChangedEventArgs(result, percentage, asyncOp.UserSuppliedState);
            asyncOp.Post(this.onProgressReportDelegate, eventArgs);
        }

        private void BuildPyramidWorker(BuildPyramidQuery query, AsyncOperation asyncOp)
        {
            BuildPyramidResult result = null;
            Exception ex = null;
            // A task canceled before its worker starts skips the build and completes with a null
            // result.
            if (!this.TaskCanceled(asyncOp.UserSuppliedState))
            {
                try
                {
                    result = this.BuildPyramid(query, asyncOp);
                }
                catch (Exception caught)
                {
                    // Exceptions are handed to the completion event instead of escaping the worker
                    // thread.
                    ex = caught;
                }
            }
            // Cancellation is read after the build, so a cancel during it still reports canceled
            // with the partial result.
            this.CompletionMethod(result, ex, this.TaskCanceled(asyncOp.UserSuppliedState), asyncOp);
        }

        /// <summary>
        /// Runs through the Completed callback on the context captured by the AsyncOperation.
        /// </summary>
        protected void OnBuildPyramidCompleted(BuildPyramidCompletedEventArgs e)
        {
            if (this.BuildPyramidCompleted == null)
                return;
            this.BuildPyramidCompleted(this, e);
        }

        protected void OnBuildPyramidProgressChanged(BuildPyramidProgressChangedEventArgs e)
        {
            if (this.BuildPyramidProgressChanged == null)
                return;
            this.BuildPyramidProgressChanged(this, e);
        }

        protected virtual void InitializeDelegates()
        {
            this.onProgressReportDelegate = new SendOrPostCallback(this.ReportProgress);
            this.onCompletedDelegate = new SendOrPostCallback(this.Completed);
        }

        public void BuildPyramidAsync(BuildPyramidQuery query, object taskId)
        {
            // Captures the caller's SynchronizationContext, where progress and completion
            // callbacks will run.
            AsyncOperation asyncOperation = AsyncOperationManager.CreateOperation(taskId);
            lock (this.userStateToLifetime.SyncRoot)
            {
                // A reused id throws, since the dictionary keys live tasks by it.
                if (this.userStateToLifetime.Contains(taskId))
                    throw new ArgumentException("Task ID parameter must be unique", nameof(taskId));
                this.userStateToLifetime[taskId] = asyncOperation;
            }
            // Runs BuildPyramidWorker asynchronously via delegate BeginInvoke with no callback or
            // state.
            new MapTilePyramidBuilderService.WorkerEventHandler(this.BuildPyramidWorker).BeginInvoke(query, asyncOperation, null, null);
        }

        public event EventHandler<valtaZo.Sylar.Infrastructure.BuildPyramidProgressChangedEventArgs> BuildPyramidProgressChanged;

        public event EventHandler<valtaZo.Sylar.Infrastructure.BuildPyramidCompletedEventArgs> BuildPyramidCompleted;

        /// <summary>
        /// Signature used to invoke BuildPyramidWorker asynchronously.
        /// </summary>
        private delegate void WorkerEventHandler(BuildPyramidQuery query, AsyncOperation asyncOp);
    }
}
