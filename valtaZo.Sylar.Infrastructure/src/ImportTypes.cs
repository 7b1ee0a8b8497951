namespace valtaZo.Sylar.Infrastructure;

/// <summary>
/// The type of import.
/// </summary>
public enum ImportTypes
{
    /// <summary>
    /// Automated import.
    /// </summary>
    Automated,

    /// <summary>
    /// User initiated import.
    /// </summary>
    Interactive
}
