using System;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Infrastructure;

/// <summary>
/// Builds a pyramid of map tiles using a <see cref="BuildPyramidQuery"/>.
/// </summary>
public interface IMapTilePyramidBuilderService
{
    /// <summary>
    /// Starts building a pyramid of map tiles asynchronously.
    /// </summary>
    /// <param name="query">The <see cref="BuildPyramidQuery"/>.</param>
    /// <param name="taskId">The task identifier. You will need this to be able to cancel the task.</param>
    void BuildPyramidAsync(BuildPyramidQuery query, object taskId);

    /// <summary>
    /// Raised when build pyramid progress changed.
    /// </summary>
    /// <remarks>
    /// Always raised on UI thread.
    /// </remarks>
    event EventHandler<BuildPyramidProgressChangedEventArgs> BuildPyramidProgressChanged;

    /// <summary>
    /// Raised when build pyramid completed.
    /// </summary>
    /// <remarks>
    /// Always raised on UI thread.
    /// </remarks>
    event EventHandler<BuildPyramidCompletedEventArgs> BuildPyramidCompleted;

    /// <summary>
    /// Cancels the task with the specified <paramref name="taskId"/>.
    /// </summary>
    /// <param name="taskId">The task identifier.</param>
    void CancelAsync(object taskId);
}
