/*
 * Prism event announcing the outcome of a file server request.
 */
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
  public class FileServerConnectionEvent: CompositePresentationEvent<FileServerConnectionEventArgs>
  {
  }
}
