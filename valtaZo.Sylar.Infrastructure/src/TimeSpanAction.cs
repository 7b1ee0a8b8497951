namespace valtaZo.Sylar.Infrastructure;

/// <summary>
/// The time span actions.
/// </summary>
public enum TimeSpanAction
{
    /// <summary>
    /// Same.
    /// </summary>
    Same,

    /// <summary>
    /// Back.
    /// </summary>
    Back,

    /// <summary>
    /// Forward.
    /// </summary>
    Forward,

    /// <summary>
    /// Shrink.
    /// </summary>
    Shrink,

    /// <summary>
    /// Undefined.
    /// </summary>
    Undefined
}
