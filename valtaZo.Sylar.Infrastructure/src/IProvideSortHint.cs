namespace valtaZo.Sylar.Infrastructure;

/// <summary>
/// Provides a sort hint.
/// </summary>
public interface IProvideSortHint
{
    /// <summary>
    /// Gets the sort hint.
    /// </summary>
    /// <value>
    /// The sort hint.
    /// </value>
    string SortHint { get; }
}
