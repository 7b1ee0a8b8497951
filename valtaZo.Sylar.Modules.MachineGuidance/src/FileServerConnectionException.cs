/*
 * Application exception for file server connection failures, rethrown by the design file poller.
 */
using System;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
  public class FileServerConnectionException: ApplicationException
  {
    // Methods
    public FileServerConnectionException(string message) : base(message)
    {
    }
  }
}
