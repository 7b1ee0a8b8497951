/*
 * Outcome of a file server request: the action tried, whether it succeeded, and any exception.
 */
using System;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
  public class FileServerConnectionEventArgs
  {
    public bool Success { get; set; }

    public FileServerAction Action { get; set; }

    public Exception Exception { get; set; }
  }
}
