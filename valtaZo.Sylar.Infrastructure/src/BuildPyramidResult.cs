/*
 * Data types for building a tiled image pyramid and for related notifications. A BuildPyramidQuery
 * names the source file, destination folder and tile width. Progress and completion arguments
 * follow the standard ProgressChangedEventArgs and AsyncCompletedEventArgs patterns, and each
 * carries a BuildPyramidResult with tile counts. File-change and time-span arguments are separate
 * EventArgs payloads.
 */
using System;
using System.ComponentModel;

namespace valtaZo.Sylar.Infrastructure
{
    public class BuildPyramidQuery
    {
        public string SourceFilename;
        public string DestinationFolder;
        public int TileWidth;
    }

    public class BuildPyramidResult
    {
        public MapTilePyramidInfo Info { get; set; }
        public int TotalNumberOfTiles { get; set; }
        public int TilesEmitted { get; set; }
    }

    public class BuildPyramidProgressChangedEventArgs : ProgressChangedEventArgs
    {
        public BuildPyramidProgressChangedEventArgs(BuildPyramidResult result, int progressPercentage, object userState)
            : base(progressPercentage, userState)
        {
            Result = result;
        }

        public BuildPyramidResult Result { get; set; }
    }

    public class BuildPyramidCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// The base class stores the error and cancel flag, but Result never calls
        /// RaiseExceptionIfNecessary, so Result can be read even when Error or Cancelled is set.
        /// </summary>
        public BuildPyramidCompletedEventArgs(BuildPyramidResult result, Exception ex, bool cancelled, object userState)
            : base(ex, cancelled, userState)
        {
            Result = result;
        }

        public BuildPyramidResult Result { get; set; }
    }

    public class FileChangedEventArgs : EventArgs
    {
        public object Sender;
        public string SiteName;
        public string FileName;
    }

    public class TimeSpanChangedArgs : EventArgs
    {
        public TimeSpanAction Action;
        public TimeSpanChangedArgs(TimeSpanAction action)
        {
            Action = action;
        }
    }
}
