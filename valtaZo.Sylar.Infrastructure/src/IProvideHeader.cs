namespace valtaZo.Sylar.Infrastructure;

/// <summary>
/// Provides header info.
/// </summary>
public interface IProvideHeader
{
    /// <summary>
    /// Gets the header object which will be used in to <see cref="ContentControl"/>s to display header information.
    /// </summary>
    /// <value>
    /// The HeaderInfo object.
    /// </value>
    object HeaderInfo { get; }
}
