using System;

namespace valtaZo.Sylar.Infrastructure;

/// <summary>
/// ITimeService provides access to the current time and allows the time to be overridden.
/// </summary>
public interface ITimeService
{
    /// <summary>
    /// Gets the current time as UTC.
    /// </summary>
    /// <value>
    /// The current time as UTC.
    /// </value>
    DateTime UtcNow { get; }
}
