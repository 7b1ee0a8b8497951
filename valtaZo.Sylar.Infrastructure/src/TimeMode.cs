namespace valtaZo.Sylar.Infrastructure;

/// <summary>
/// The time spans time mode.
/// </summary>
public enum TimeMode
{
    /// <summary>
    /// Past.
    /// </summary>
    Past,

    /// <summary>
    /// Present.
    /// </summary>
    Present,
}
