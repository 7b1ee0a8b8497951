using System;

namespace valtaZo.Sylar.Infrastructure;

/// <summary>
/// The time span used to limit the objects visible within the UI.
/// </summary>
public interface IHaveTimeSpan
{
    /// <summary>
    /// Gets the start <see cref="DateTime"/> of the UTC time span.
    /// </summary>
    /// <value>
    /// The start <see cref="DateTime"/> of the UTC time span or <c>null</c> to express negative infinity.
    /// </value>
    DateTime? UtcStart { get; }

    /// <summary>
    /// Gets the end <see cref="DateTime"/> of the UTC time span.
    /// </summary>
    /// <value>
    /// The end <see cref="DateTime"/> of the UTC time span or <c>null</c> to express positive infinity.
    /// </value>
    DateTime? UtcEnd { get; }
}
