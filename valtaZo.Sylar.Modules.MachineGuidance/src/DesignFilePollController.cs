/*
 * Specialises the polling base for design files. Each tick asks the guidance client to fetch
 * design files, and a site change clears the model's design files. Polling is gated by the model's
 * design file reference counter, which is handed to the base.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;
using System;
using System.Threading.Tasks;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
  public class DesignFilePollController : PollControllerBase
  {
    public DesignFilePollController(Model serverRoot, IMachineGuidanceClient guidanceClient, ISchedulerService scheduler, IEventAggregator eventAggregator)
      : base(serverRoot, guidanceClient, scheduler, eventAggregator, serverRoot.DesignFilesReferenceCounter)
    {
    }

    protected override async Task<bool> TrySendAsyncRequest()
    {
      try
      {
        // Returns true once the fetch completes. A FileServerConnectionException is rethrown, so
        // the base tick handler's catch applies its error back-off.
        await _fileManagerClient.GetDesignFilesAsync();
        return true;
      }
      catch (FileServerConnectionException e)
      {
        throw e;
      }
    }

    protected override void ClearEntities()
    {
      _serverRoot.ClearDesignFiles();
    }
  }
}
