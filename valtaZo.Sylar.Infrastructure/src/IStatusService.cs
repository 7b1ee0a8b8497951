using System.ComponentModel;

namespace valtaZo.Sylar.Infrastructure;

/// <summary>
/// Shows status information.
/// </summary>
public interface IStatusService : INotifyPropertyChanged
{
    /// <summary>
    /// Pushes a status that is same as the name of the <paramref name="owner"/> onto the status stack.
    /// </summary>
    /// <param name="owner">The owner.</param>
    /// <returns>
    /// The pushed <see cref="Status"/>.
    /// </returns>
    Status PushStatus(object owner);

    /// <summary>
    /// Pushes the status.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="owner">The owner.</param>
    /// <returns>
    /// The pushed <see cref="Status"/>.
    /// </returns>
    Status PushStatus(string message, object owner);

    /// <summary>
    /// Pushes a status onto the status stack.
    /// </summary>
    /// <param name="status">The <see cref="Status"/> to push.</param>
    void PushStatus(Status status);

    /// <summary>
    /// Gets the top status.
    /// </summary>
    /// <value>
    /// The top status.
    /// </value>
    Status TopStatus { get; }

    /// <summary>
    /// Gets the epilog.
    /// </summary>
    /// <value>
    /// The epilog.
    /// </value>
    string Epilog { get; }
}
