using System.Windows;

namespace valtaZo.Sylar.Infrastructure;

/// <summary>
/// Provides a unit.
/// </summary>
public interface IHaveUnit
{
    /// <summary>
    /// Gets the unit.
    /// </summary>
    /// <value>
    /// The unit.
    /// </value>
    Unit Unit { get; }
}
