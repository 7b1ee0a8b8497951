namespace valtaZo.Sylar.Infrastructure;

/// <summary>
/// Issue levels.
/// </summary>
public enum IssueLevel
{
    /// <summary>
    /// An informational issue.
    /// </summary>
    Information,

    /// <summary>
    /// A warning issue.
    /// </summary>
    Warning,

    /// <summary>
    /// An error issue.
    /// </summary>
    Error
}
