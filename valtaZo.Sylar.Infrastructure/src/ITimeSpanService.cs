using System;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Infrastructure;

/// <summary>
/// The ITimeSpanService provides access to shift.
/// </summary>
public interface ITimeSpanService
{
    /// <summary>
    /// Determines whether the specified UTC time is in the currently selected UTC time span.
    /// </summary>
    /// <param name="utcTime">The UTC time.</param>
    /// <returns>
    /// <c>true</c> if the specified UTC time is in the currently selected UTC time span; otherwise <c>false</c>.
    /// </returns>
    bool IsInTimeSpan(DateTime utcTime);

    /// <summary>
    /// Sets the selected UTC date and shift.
    /// </summary>
    /// <param name="utcTime">The UTC time.</param>
    void SetSelectedDateAndShift(DateTime utcTime);

    /// <summary>
    /// Gets the current UTC date.
    /// </summary>
    /// <returns>The current UTC date.</returns>
    DateTime GetCurrentUtcDate();

    /// <summary>
    /// Tries to get the current shift.
    /// </summary>
    /// <returns>The current shift.</returns>
    Shift TryGetCurrentShift();

    /// <summary>
    /// Gets the UTC start time to the current time span.
    /// </summary>
    /// <returns>The UTC start time to the current time span.</returns>
    DateTime GetUtcStartTime();

    /// <summary>
    /// Gets the UTC end time to the current time span.
    /// </summary>
    /// <returns>The UTC end time to the current time span.</returns>
    DateTime GetUtcEndTime();

    /// <summary>
    /// Tries to get the UTC start time to the current time span.
    /// </summary>
    /// <returns>The UTC start time to the current time span or <c>null</c> to represent negative infinity.</returns>
    DateTime? TryGetUtcStartTime();

    /// <summary>
    /// Tries to get the UTC start time to the current time span.
    /// </summary>
    /// <param name="utcStartTime">On success, the UTC start time to the current time span.</param>
    /// <returns><c>true</c> on success; otherwise, <c>false</c>.</returns>
    bool TryGetUtcStartTime(out DateTime utcStartTime);

    /// <summary>
    /// Tries to get the UTC end time to the current time span.
    /// </summary>
    /// <returns>The UTC end time to the current time span or <c>null</c> to represent positive infinity.</returns>
    DateTime? TryGetUtcEndTime();

    /// <summary>
    /// Tries to get the UTC end time to the current time span.
    /// </summary>
    /// <param name="utcEndTime">On success, the UTC end time to the current time span.</param>
    /// <returns><c>true</c> on success; otherwise, <c>false</c>.</returns>
    bool TryGetUtcEndTime(out DateTime utcEndTime);

    /// <summary>
    /// Gets the mode.
    /// </summary>
    /// <value>The mode.</value>
    TimeSpanMode Mode { get; }

    /// <summary>
    /// Gets or sets the shifts.
    /// </summary>
    /// <value>The shifts.</value>
    Shift[] Shifts { get; set; }

    /// <summary>
    /// Gets or sets the selected shift.
    /// </summary>
    /// <value>The selected shift.</value>
    Shift SelectedShift { get; set; }

    /// <summary>
    /// Gets or sets the time span.
    /// </summary>
    /// <value>The time span.</value>
    TimeSpan TimeSpan { get; set; }

    /// <summary>
    /// Gets or sets the selected UTC date.
    /// </summary>
    /// <value>The selected UTC date.</value>
    DateTime SelectedUtcDate { get; set; }

    /// <summary>
    /// Gets a value indicating whether this instance has time span.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance has time span; otherwise, <c>false</c>.
    /// </value>
    bool HasTimeSpan { get; }

    /// <summary>
    /// Raised when the UTC time span has changed.
    /// </summary>
    event EventHandler<TimeSpanChangedArgs> Changed;
}
