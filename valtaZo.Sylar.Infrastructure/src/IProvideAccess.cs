namespace valtaZo.Sylar.Infrastructure;

/// <summary>
/// Provides access information using an ViewAccessRightsInfo object.
/// </summary>
public interface IProvideAccess
{
    /// <summary>
    /// Gets the ViewAccessRightsInfo object.
    /// </summary>
    /// <value>
    /// The ViewAccessRightsInfo object.
    /// </value>
    object HasViewAccessInfo { get; }
}
