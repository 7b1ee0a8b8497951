using System;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.SiteMap.BitmapPyramid
{
    /// <summary>
    /// Serves the tiles of the tile pyramid in Folder, placed at BoundingBox (event-based asynchronous pattern).
    /// </summary>
    public interface IMapTileService
    {
        string Folder { get; set; }

        BoundingBox BoundingBox { get; set; }

        void GetTilesAsync(MapTileServiceQuery query, object taskId);

        void CancelAsync(object taskId);

        event EventHandler<GetTilesCompletedEventArgs> GetTilesCompleted;
    }
}
