/*
 * Serves the image tiles for a map view from a tile pyramid stored in a folder, using the
 * event-based asynchronous pattern. Setting Folder loads the pyramid description and precomputes
 * the rows and columns of every layer. GetTilesAsync stores a unique task id with its
 * AsyncOperation in a shared dictionary and runs GetTilesWorker on the thread pool. The worker
 * picks a layer from the requested ground resolution, works out the block of tiles around the
 * look-at point and loads them through a memory cache. It then posts the result to the caller's
 * synchronization context, where GetTilesCompleted is raised. CancelAsync removes the id, and the
 * worker checks for that before each tile.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using valtaZo.Sylar.Infrastructure;
using System.IO;
using valtaZo.Sylar.Common;
using System.Windows;
using System.Diagnostics;
using System.Threading;
using System.Windows.Media.Imaging;

namespace valtaZo.Sylar.Modules.SiteMap.BitmapPyramid
{
   /// <summary>
   /// Input to GetTilesAsync. GroundResolution selects the pyramid layer, and LookAt is the centre
   /// of the view in the pyramid's BoundingBox coordinates. The view size in pixels times
   /// GroundResolution gives the ground extent the tiles must cover.
   /// </summary>
   public class MapTileServiceQuery
   {
      public double GroundResolution; // [m/pixel]

      public Point LookAt { get; set; }

      // The view width and height in pixels.
      public double ViewWidth; // [px]
      public double ViewHeight; // [px]
   }

   /// <summary>
   /// Represents overlapping tiles within a tile pyramid.
   /// </summary>
   /// <remarks>
   /// Some tiles within the matrix MAY be null objects and it is implementatin dependent
   /// how these tiles are rendered.  The best method is to render the tiles as empty tiles.
   /// There MAY however be quire a number of empty tiles in the view.
   /// </remarks>
   /// <seealso cref="MapTileService.GetTiles">IMapTileService.GetTiles Method</seealso>
   public class MapTileServiceResult
   {
      /// <summary>
      /// The upper left coordinate of the upper left tile.
      /// </summary>
      public Point UpperLeft;

      /// <summary>
      /// The layer represented by each bitmap.
      /// </summary>
      public int Layer;

      // The width of the map tile.
      public double ActualHorizontalResolution; // [m/pixel]

      // The height of the map tile.
      public double ActualVerticalResolution; // [m/pixel]

      /// <summary>
      /// The tiles returned.
      /// </summary>
      public BitmapImage[,] Tiles; // index as [row,column]

      // The actual tile width for each tile bitmap.
      public int TileWidth;

      // The query object that resulted in this result.
      public MapTileServiceQuery Query;

      /// <summary>
      /// Gets a value indicating whether the result object represents an empty result.
      /// </summary>
      /// <value>
      /// <see langword="true" /> if this instance is empty; otherwise, <see langword="false" />.
      /// </value>
      public bool IsEmpty
      {
         // Only a missing array marks a result as empty, as when the view lies outside the layer.
         // A result whose array holds null cells is not empty.
         get
         {
            // Empty results are represented by no Tiles
            return Tiles == null;
         }
      }
   }

   /// <summary>
   /// Carries the tile result together with the error, the cancellation flag and the task id.
   /// Result is null when the worker threw, when the task was cancelled before it started, or when
   /// no pyramid is loaded.
   /// </summary>
   public class GetTilesCompletedEventArgs : AsyncCompletedEventArgs
   {
      public GetTilesCompletedEventArgs(MapTileServiceResult result, Exception ex, bool cancelled, object userState)
         : base(ex, cancelled, userState)
      {
         Result = result;
      }

      public MapTileServiceResult Result { get; set; }
   }

   /// <summary>
   /// Serves tiles from tile pyramids (for instance created by using the "MapAdmin" utility).
   /// </summary>
   /// <seealso cref="MapTileService.GetTiles">IMapTileService.GetTiles Method</seealso>
   public class MapTileService : IMapTileService
   {
      /// <summary>
      /// The completion callback must exist before any request runs, because CompletionMethod posts
      /// it.
      /// </summary>
      public MapTileService()
      {
         InitializeDelegates();
      }

      private string _folder;
      private bool _mapLoaded;
      /// <summary>
      /// _info is null whenever the last load failed, and GetTiles then returns null.
      /// </summary>
      private MapTilePyramidInfo _info;
      private int _numberOfLayers;
      /// <summary>
      /// Tile counts per layer, indexed by layer number and filled by TryLoadMap.
      /// </summary>
      private int[] _numberOfRowsInLayer;
      private int[] _numberOfColumnsInLayer;

      /// <summary>
      /// Gets or sets the folder where tile pyramids is searched for.
      /// </summary>
      /// <remarks>
      /// When this property is set, the folder is scanned for one or more tile pyramids.
      /// </remarks>
      /// <value>
      /// The map name.
      /// </value>
      public String Folder
      {
         get { return _folder; }
         set
         {
            if (value != _folder)
            {
               _folder = value;
               // Every folder change reloads at once. If the load fails, _mapLoaded stays false
               // and GetTiles tries again on the next request.
               _mapLoaded = TryLoadMap();
            }
         }
      }

      /// <summary>
      /// The bounding box of the entire tile pyramid. This value is only available when the map pyramid is loaded.
      /// </summary>
      /// <value>
      /// The bounding box.
      /// </value>
      public BoundingBox BoundingBox { get; set; }

      /// <summary>
      /// Loads the map information for the tile pyramid.
      /// </summary>
      /// <returns><see langword="true" /> if the tile pyramid was loaded; otherwise, <see langword="false" /></returns>
      private bool TryLoadMap()
      {
         // Only IOException is caught here. Other exceptions from loading reach the Folder setter
         // or GetTiles.
         try
         {
            // Load the tile pyramid information (it holds everything about a map)
            _info = MapTilePyramidInfo.Load(Folder);
            // Determine the number of layers. The bottom layer is layer 0.
            // Stop when layer 1x1 is reached, that is when the map exactly fits in a single tile.
            // (originalbitmapwidth / 2^layer) <= tilewidth
            // 2^layer >= originalbitmapwidth / tilewidth
            // layer = Math.Ceiling(Math.Log2(originalBitmapWidth / tileWidth))
            _numberOfLayers = (int)Math.Max(0, Math.Ceiling(MathHelper.Log2((double)Math.Max(_info.OriginalBitmapWidth, _info.OriginalBitmapHeight) / (double)_info.TileWidth))) + 1;
            // Example: a 10000×6000 bitmap with 256-pixel tiles gives log2(10000/256) ≈ 5.29. The
            // ceiling is 6, and adding one gives seven layers, numbered 0 to 6.
            _numberOfRowsInLayer = new int[_numberOfLayers];
            _numberOfColumnsInLayer = new int[_numberOfLayers];
            for (int layer = 0; layer < _numberOfLayers; layer++)
            {
               // A tile in layer n covers 2^n × TileWidth source pixels. For the 10000×6000
               // bitmap, layer 0 has ceil(6000/256) = 24 rows and ceil(10000/256) = 40 columns.
               // Layer 6, at 16384 pixels per tile, has one row and one column.
               var tileWidth = Math.Pow(2, layer) * _info.TileWidth;
               _numberOfRowsInLayer[layer] = (int)Math.Ceiling(_info.OriginalBitmapHeight / tileWidth);
               _numberOfColumnsInLayer[layer] = (int)Math.Ceiling(_info.OriginalBitmapWidth / tileWidth);
            }
         }
         catch (IOException exception)
         {
            Trace.TraceError("Failed to load map: {0}", exception);
            _info = null;
            return false;
         }

         return true;
      }

      /// <summary>
      /// Backing delegate for GetTilesCompleted, invoked only from OnGetTilesCompleted.
      /// </summary>
      event EventHandler<GetTilesCompletedEventArgs> mapTileServiceGetTilesCompleted;

      // Occurs when the GetTilesAsync operation invoked by the GetTilesAsync method completes or is canceled.
      public event EventHandler<GetTilesCompletedEventArgs> GetTilesCompleted
      {
         add { mapTileServiceGetTilesCompleted += value; }
         remove { mapTileServiceGetTilesCompleted -= value; }
      }

      // This delegate is used to invoke the worker method asynchronously.
      private delegate void WorkerEventHandler(MapTileServiceQuery query, AsyncOperation asyncOp);

      // This delegate is used to call the completion method on the caller's thread.
      private SendOrPostCallback onCompletedDelegate;

      // This method runs on the caller's thread and wraps up the activity.
      // It removes the userState object from the list of active tasks and calls
      // the one-time delegates that represent the final steps by posting to
      // the caller's synchronization context.
      private void Completed(object operationState)
      {
         // This runs on the caller's captured context, so GetTilesCompleted handlers execute there
         // and not on the worker thread.
         GetTilesCompletedEventArgs e = operationState as GetTilesCompletedEventArgs;
         OnGetTilesCompleted(e);
      }

      // This method is the thread helper that invokes the completion delegate
      // on which the caller can use the synchronization context to marshall
      // back to their user interface thread.
      // This method removes the userState object from the list of active tasks
      // before the delegate is called.
      private void CompletionMethod(MapTileServiceResult result, Exception exception, bool canceled, AsyncOperation asyncOp)
      {
         // CancelAsync has already removed the entry of a cancelled task. For a finished task the
         // entry is removed here, which frees its id for a new request.
         if (!canceled)
         {
            lock (userStateToLifetime.SyncRoot)
            {
               userStateToLifetime.Remove(asyncOp.UserSuppliedState);
            }
         }

         GetTilesCompletedEventArgs e = new GetTilesCompletedEventArgs(result, exception, canceled, asyncOp.UserSuppliedState);
         // PostOperationCompleted runs Completed on the captured context and ends the
         // AsyncOperation, so nothing more can be posted for this task.
         asyncOp.PostOperationCompleted(onCompletedDelegate, e);
      }

      /// <summary>
      /// Maps each pending task id to its AsyncOperation. The calling thread, CancelAsync and the
      /// workers all use it, and every write happens under SyncRoot. A missing id is what
      /// TaskCanceled reports as cancelled.
      /// </summary>
      private HybridDictionary userStateToLifetime = new HybridDictionary();

      // This method tests for cancellation of GetTilesAsync.
      // It is called from the worker thread.
      private bool TaskCanceled(object taskId)
      {
         // When cancelation has explicitly happen (through a call to CancelAsync)
         // accessing the corresponding value in the dictionary returns null
         // Otherwise the entry is missing.
         lock (userStateToLifetime.SyncRoot)
         {
            return userStateToLifetime[taskId] == null;
         }
      }

      // CancelAsync cancels a pending invocation request.
      // Special care is taken when called from the client side. To ensure that all
      // events are serialized on the client as if they are delivered on the user's
      // thread, it is essential that CancelAsync call Post if and only if the
      // cancelation is successful.
      // If there is no pending task with the specified taskId, then no Post is done,
      // so that there is no possibility of the client receiving multiple events or 
      // receiving events after acknowledging completion.
      public void CancelAsync(object taskId)
      {
         // An unknown or finished id yields null, and nothing happens. Only a pending task is
         // removed, and the worker then sees the removal through TaskCanceled.
         AsyncOperation asyncOp;
         lock (userStateToLifetime.SyncRoot)
         {
            asyncOp = userStateToLifetime[taskId] as AsyncOperation;
         }
         if (asyncOp != null)
         {
            // Mapping from taskId to an AsyncOperation not a null
            // Explicitly remove the mapping, which represents cancellation
            lock (userStateToLifetime.SyncRoot)
            {
               userStateToLifetime.Remove(taskId);
            }
         }
      }

      /// <summary>
      /// Runs on a thread-pool thread. Cancellation is checked before the work and again when
      /// reporting. A cancel during loading is therefore reported as cancelled, and the partly
      /// filled result is passed along with it.
      /// </summary>
      private void GetTilesWorker(MapTileServiceQuery query, AsyncOperation asyncOp)
      {
         // The actual function to GetTiles - factored out to enable executing the method
         // in the original thread or on a separate thread.
         MapTileServiceResult result = null;
         Exception exception = null;

         // Only get the tiles if the task has not been canceled.
         if (!TaskCanceled(asyncOp.UserSuppliedState))
         {
            try
            {
               // Exceptions are captured into the event arguments rather than escaping the pool
               // thread.
               result = GetTiles(query, asyncOp);
            }
            catch (Exception ex)
            {
               exception = ex;
            }
         }
         this.CompletionMethod(result, exception, TaskCanceled(asyncOp.UserSuppliedState), asyncOp);
      }

      /// <summary>
      /// Raises the GetTilesCompleted event. The 
      /// GetTilesCompleted event is raised when the 
      /// GetTilesAsync operation completes, is canceled, or raises an exception.
      /// </summary>
      /// <param name="e">
      /// GetTilesCompletedEventArgs that contains the event data. 
      /// </param>
      /// <remarks>
      /// <para>
      /// When overriding OnGetTilesCompleted in a derived class, be sure to call 
      /// the base class's OnGetTilesCompleted method so that registered 
      /// delegates receive the event.
      /// </para>
      /// </remarks>
      protected void OnGetTilesCompleted(GetTilesCompletedEventArgs e)
      {
         // With no subscribers, the result is simply dropped.
         if (mapTileServiceGetTilesCompleted != null)
         {
            mapTileServiceGetTilesCompleted(this, e);
         }
      }

      /// <summary>
      /// This method initializes the delegates used in asynchronous invoking.
      /// </summary>
      /// <remarks>
      /// <para>
      /// It is <see langword="virtual"/>
      /// so that developers can override the method to provide
      /// a safer initialization of delegates in a derived class.
      /// The derived class can define new members to implement the new
      /// method instead of deleting (hiding) the base class's non-virtual
      /// method.
      /// </para>
      /// </remarks>
      protected virtual void InitializeDelegates()
      {
         onCompletedDelegate = new SendOrPostCallback(Completed);
      }

      /// <summary>
      /// Requests for a set of tiles from a tile pyramid per a query.
      /// </summary>
      /// <param name="query">Paramaters to serve the map tiles.</param>
      /// <param name="taskId">A unique identifier for an asynchronous activity.</param>
      public void GetTilesAsync(MapTileServiceQuery query, object taskId)
      {
         // CreateOperation captures the calling thread's synchronization context, such as the WPF
         // dispatcher. Completion is then raised on that thread.
         var asyncOp = AsyncOperationManager.CreateOperation(taskId);
         // Multiple threads will access the task dictionary,
         // so it must be locked to serialize access.
         lock (userStateToLifetime.SyncRoot)
         {
            // An id that is still pending makes a new request throw ArgumentException. The id
            // becomes free again once its task has completed or been cancelled.
            if (userStateToLifetime.Contains(taskId))
            {
               throw new ArgumentException("Task ID parameter must be unique", "taskId");
            }

            userStateToLifetime[taskId] = asyncOp;
         }
         WorkerEventHandler worker = new WorkerEventHandler(GetTilesWorker);
         // The delegate's BeginInvoke queues the worker on the thread pool. Results reach the
         // caller only through GetTilesCompleted.
         worker.BeginInvoke(query, asyncOp, null, null);
      }

      /// <summary>
      /// A single cache is shared by all requests and filled from worker threads. Reduce runs after
      /// each complete request. Tiles are frozen before they are inserted, so a cached bitmap can
      /// be handed to any thread.
      /// </summary>
      private MemoryTileCache<BitmapImage> _memoryCache = new MemoryTileCache<BitmapImage>
                                                          {
                                                             MaximumAge = 2
                                                          };

      /// <summary>
      /// Restricts a value to the specified range.
      /// </summary>
      /// <param name="min">The lower limit.</param>
      /// <param name="max">The upper limit.</param>
      /// <param name="value">The value to restrict.</param>
      private void EnsureRange(int min, int max, ref int value)
      {
         // Example: with min 2 and max 5, a value of 7 becomes 5, 0 becomes 2, and 3 stays 3.
         value = Math.Max(min, Math.Min(max, value));
      }

      /// <summary>
      /// Converts a <see cref="Point"/> to pixel coordinates (x, y).
      /// </summary>
      /// <param name="lookAt">The look-at point to be converted.</param>
      /// <param name="layer">The layer where the pixel coordinates are valid.</param>
      /// <param name="pixelX">The X coordinate of the view in the global tile map.</param>
      /// <param name="pixelY">The Y coordinate of the view measured in pixels from the top of the global tile map.</param>
      private void PointToPixelXY(Point lookAt, int layer, out double pixelX, out double pixelY)
      {
         // The ground offset from the upper-left corner is scaled to layer-0 pixels and then
         // divided by 2^layer. Y is flipped because ground Y grows upward while pixel rows grow
         // downward. Example: a BoundingBox width of 1000 for a 10000-pixel bitmap, a LookAt 500
         // right of the left edge and layer 2 give 500/1000 × 10000/4 = 1250.
         pixelX = (lookAt.X - BoundingBox.UpperLeft.X) / BoundingBox.Width * _info.OriginalBitmapWidth / Math.Pow(2, layer);
         pixelY = (BoundingBox.UpperLeft.Y - lookAt.Y) / BoundingBox.Height * _info.OriginalBitmapHeight / Math.Pow(2, layer);
      }

      /// <summary>
      /// Converts pixel coordinates to tile coordinates.
      /// </summary>
      /// <param name="pixelX">The X coordinate of the pixel</param>
      /// <param name="pixelY">The Y coordinate of the pixel.</param>
      /// <param name="tileX">The X coordinate of the tile.</param>
      /// <param name="tileY">The Y coordinate of the tile.</param>
      private void PixelXYToTileXY(double pixelX, double pixelY, out int tileX, out int tileY)
      {
         // Tiles are TileWidth pixels wide in the layer's own pixel space, so integer division
         // gives the tile index: 1250 with 256-pixel tiles is column 4. The cast truncates toward
         // zero, so slightly negative pixels also map to tile 0.
         tileX = (int)(pixelX / _info.TileWidth);
         tileY = (int)(pixelY / _info.TileWidth);
      }

      /// <summary>
      /// Returns the pixel resolution at a specific layer.
      /// </summary>
      /// <param name="layer">The layer.</param>
      /// <param name="groundResolutionX">The ground resolution (m/px) in the X direction.</param>
      /// <param name="groundResolutionY">The ground resolution (m/px) in the Y direction.</param>
      private void GroundResolution(int layer, out double groundResolutionX, out double groundResolutionY)
      {
         // Metres per pixel at a layer equal the layer-0 value times 2^layer. With a width of 1000
         // over 10000 pixels, layer 0 gives 0.1 and layer 3 gives 0.8.
         groundResolutionX = BoundingBox.Width * Math.Pow(2, layer) / _info.OriginalBitmapWidth;
         groundResolutionY = BoundingBox.Height * Math.Pow(2, layer) / _info.OriginalBitmapHeight;
      }

      /// <summary>
      /// Generates a map tile filename.
      /// </summary>
      /// <param name="contentFolder">The content folder; e.g "Images";</param>
      /// <param name="layer">The layer.</param>
      /// <param name="row">The row.</param>
      /// <param name="column">The column.</param>
      /// <param name="extension">The file extension (without the leading period).</param>
      /// <returns>The filename of the tile, for instance "images/0_0_0.png".</returns>
      private string GenerateMapTileFilename(string contentFolder, int layer, int row, int column, string extension)
      {
         // For a layer the upper left point is always the same in pixel coordinates
         // Convert to pixels in the specific layer
         var gx = (int)(Math.Pow(2, layer) * _info.TileWidth);
         // A name holds the layer and the tile's upper-left position in layer-0 pixels, column
         // first. Example: in layer 2 with 256-pixel tiles, gx is 1024, so row 3, column 1 becomes
         // "2_1024_3072.png" for the extension png.
         var filename = String.Format("{0}_{1}_{2}.{3}", layer, (column * gx).ToString(), (row * gx).ToString(), extension);
         return Path.Combine(Path.Combine(Folder, contentFolder), filename);
      }

      /// <summary>
      /// Returns the layer that corresponding to a resolution.
      /// </summary>
      /// <param name="resolution">The resolution (ground width or height per pixel).</param>
      /// <returns>A layer.</returns>
      private int CalculateLayer(double resolution)
      {
         // Zero, negative values and NaN all fail this test, because any comparison with NaN is
         // false.
         if (!(resolution > 0))
            throw new ArgumentOutOfRangeException("resolution must be higher than 0");
         // Picks the highest layer whose resolution does not exceed the request on either axis. It
         // floors log2 of the requested resolution over the layer-0 resolution and keeps the
         // smaller of the two axes. Example: a layer-0 resolution of 0.1 and a request of 0.35
         // give log2(3.5) ≈ 1.81, floored to 1. A request finer than layer 0 yields a negative
         // value.
         return (int)Math.Min(Math.Floor(MathHelper.Log2(resolution * _info.OriginalBitmapWidth / BoundingBox.Width)), Math.Floor(MathHelper.Log2(resolution * _info.OriginalBitmapHeight / BoundingBox.Height)));
      }

      /// <summary>
      /// Gets the bitmap for the tile at the specified file path. If no tile was found, <code>null</code> is returned.
      /// </summary>
      /// <param name="filename">The file path of the tile bitmap.</param>
      /// <returns>The <see cref="BitmapImage"/>.</returns>
      private BitmapImage GetTileBitmap(string filename)
      {
         BitmapImage tile;
         // The cache is keyed by file path. A missing file yields null and is logged on every
         // request, because misses are not cached.
         if (_memoryCache.TryGet(filename, out tile))
         {
            return tile;
         }
         else if (File.Exists(filename))
         {
            tile = new BitmapImage();
            tile.BeginInit();
            // OnLoad reads the whole file during EndInit, so the file is not kept open.
            // IgnoreImageCache bypasses WPF's own image cache, so the file on disk is always read.
            tile.CacheOption = BitmapCacheOption.OnLoad;
            tile.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            tile.UriSource = new Uri(filename);
            tile.EndInit();
            // Freezing lets the bitmap, which was created on a worker thread, be used from the UI
            // thread.
            tile.Freeze();

            _memoryCache.TryInsert(filename, tile);
            return tile;
         }
         else
         {
            Trace.TraceWarning("Tile bitmap not loaded because file ('{0}') is missing", filename);
            return null;
         }
      }

      /// <summary>
      /// Get the tiles to display a map view with the specified ground resolution (m / px). The ground resolution
      /// is calculated as the horizontal width in ground distance divided by the view width of the view in pixels.
      /// </summary>
      /// <param name="query">The query holding the center point, the view size in pixels and the ground resolution of the view.</param>
      /// <param name="asyncOp">The asynchronous operation, used to check whether the request has been canceled.</param>
      /// <returns>The result object from which one can access the tiles.</returns>
      private MapTileServiceResult GetTiles(MapTileServiceQuery query, AsyncOperation asyncOp)
      {
         // Update the tile pyramid in case it was loaded later
         if (!_mapLoaded)
            _mapLoaded = TryLoadMap();

         // No map was loaded
         if (_info == null)
            return null;

         // The layer is the one that is one lower (e.g. smaller) than "groundResolution" at its own upper left point of its tiles

         // Layer 0 covers the entire map in a single tile so for each new layer (one further up)
         // there will be 2^layer number of tiles horizontally and vertically.

         // The resolution (m/pixel) in the first layer (lowest resolution is the entire map in one tile) 
         // X resolution: first.Width / first.OriginalBitmapWidth;
         // Y resolution: first.Height / first.OriginalBitmapHeight;
         int layer = CalculateLayer(query.GroundResolution);

         // Limit the result to existing layers (the highest level is actually zoomed into sub tiles of the detailed image
         EnsureRange(_info.LowerLayer, _info.UpperLayer, ref layer);

         if (layer == -1)
            return new MapTileServiceResult();

         // Calculate the actual ground resolution of the map layer (that is the one that can represent the wanted
         // ground resolution the most perfect without using a lower resolution or a higher res  
         double groundResolutionWidth, groundResolutionHeight;
         // This is the actual resolution of the chosen layer. It can differ from the request when
         // the layer was clamped to the pyramid's range.
         GroundResolution(layer, out groundResolutionWidth, out groundResolutionHeight);

         double pixelX, pixelY;
         PointToPixelXY(query.LookAt, layer, out pixelX, out pixelY);
         int tileX, tileY;
         // The tile holding the look-at point becomes the centre of the returned block.
         PixelXYToTileXY(pixelX, pixelY, out tileX, out tileY);

         // The ground extent of the view uses the requested resolution, not the layer's
         // resolution.
         var geodeticWidth = query.GroundResolution * query.ViewWidth;
         var geodeticHeight = query.GroundResolution * query.ViewHeight;

         // Half the view's extent, in tiles and rounded up, is taken on each side of the centre
         // tile, plus the centre tile itself. Example: a 1000-pixel view at 0.35 m/px spans 350 m.
         // At a layer resolution of 0.2 with 256-pixel tiles, ceil(350/102.4) = 4, giving 4×2+1 =
         // 9 columns.
         int tileCountX = (int)Math.Ceiling(geodeticWidth / (groundResolutionWidth * _info.TileWidth * 2)) * 2 + 1;
         int tileCountY = (int)Math.Ceiling(geodeticHeight / (groundResolutionHeight * _info.TileWidth * 2)) * 2 + 1;

         // With 9 columns and centre tile 4, the block runs from column 0 to column 8. Any part
         // outside the layer is cut off below.
         int fromTileX = tileX - tileCountX / 2;
         int toTileX = fromTileX + tileCountX - 1;
         // Check whether the map view is horizontally completely outside the current layer (return empty if so, null otherwise)
         // Left side of view is after right limit of tiles OR right side of view is before the left limit of tiles
         if (fromTileX > _numberOfColumnsInLayer[layer] - 1 || toTileX < 0)
            return new MapTileServiceResult();

         // Restrict the horizontal tiles to those that actually can be contained in the layer.
         fromTileX = Math.Max(0, fromTileX);
         toTileX = Math.Min(_numberOfColumnsInLayer[layer] - 1, toTileX);

         int fromTileY = tileY - tileCountY / 2;
         int toTileY = fromTileY + tileCountY - 1;
         // Check whether the map view is vertically completely outside the current layer (return empty if so, null otherwise)
         // Upper side of view is after right limit of tiles OR left side of view is before the left limit of tiles
         if (fromTileY > _numberOfRowsInLayer[layer] - 1 || toTileY < 0)
            return new MapTileServiceResult();

         // Restrict the vertical tiles to those that actually can be contained in the layer.
         fromTileY = Math.Max(0, fromTileY);
         toTileY = Math.Min(_numberOfRowsInLayer[layer] - 1, toTileY);


         // The counts are recomputed after clipping, so the array holds only tiles that exist in
         // the layer.
         tileCountX = (toTileX - fromTileX) + 1;
         tileCountY = (toTileY - fromTileY) + 1;

         // UpperLeft is the ground corner of the first returned tile. It moves right in X and
         // down, toward decreasing Y, from the pyramid's upper-left corner.
         var tilePyramid = new MapTileServiceResult
                           {
                              UpperLeft = new Point(BoundingBox.UpperLeft.X + fromTileX * _info.TileWidth * groundResolutionWidth, BoundingBox.UpperLeft.Y - fromTileY * _info.TileWidth * groundResolutionHeight),
                              Layer = layer,
                              ActualHorizontalResolution = groundResolutionWidth,
                              ActualVerticalResolution = groundResolutionHeight,
                              Tiles = new BitmapImage[tileCountY, tileCountX],
                              TileWidth = _info.TileWidth,
                              Query = query
                           };

         for (int row = 0; row < tileCountY; row++)
         {
            for (int column = 0; column < tileCountX; column++)
            {
               // Cancellation is checked before every tile, so file loading stops promptly. The
               // partly filled result is returned and then reported as cancelled.
               if (TaskCanceled(asyncOp.UserSuppliedState))
               {
                  return tilePyramid;
               }

               var filename = GenerateMapTileFilename(string.Empty, layer, row + fromTileY, column + fromTileX, _info.BitmapExtension);
               // Row and column are shifted by the clipped start, so the array stays zero-based
               // while the file names use layer-wide indices.
               tilePyramid.Tiles[row, column] = GetTileBitmap(filename);
            }
         }

         // The cache is trimmed only after a complete pass. A cancelled request returns earlier
         // and skips this step.
         _memoryCache.Reduce();
         return tilePyramid;
      }
   }
}
