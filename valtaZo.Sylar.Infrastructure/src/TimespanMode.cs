namespace valtaZo.Sylar.Infrastructure;

/// <summary>
/// The time span display mode.
/// </summary>
public enum TimeSpanMode
{
    /// <summary>
    /// Show a single shift of a single day.
    /// </summary>
    Shift,

    /// <summary>
    /// Show a full day of shifts of a single day.
    /// </summary>
    FullDay,
}
