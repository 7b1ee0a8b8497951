/*
 * Polls the server for devices. It hands the model's device reference counter to the shared poll
 * base, clears the model's devices when asked, and sends one GetDevicesAsync request per poll.
 */
using System;
using System.Threading.Tasks;
using valtaZo.Sylar.Common;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    public class DevicePollController : PollControllerBase
    {
        public DevicePollController(Model serverRoot, IMachineGuidanceClient guidanceClient, ISchedulerService scheduler, IEventAggregator eventAggregator)
            : base(serverRoot, guidanceClient, scheduler, eventAggregator, serverRoot.DevicesReferenceCounter)
        {
        }

        protected override void ClearEntities()
        {
            _serverRoot.ClearDevices();
        }

        /// <summary>
        /// Returns true once the request has completed. A FileServerConnectionException reaches the
        /// caller.
        /// </summary>
        protected override async Task<bool> TrySendAsyncRequest()
        {
            try
            {
                await _fileManagerClient.GetDevicesAsync();
                return true;
            }
            catch (FileServerConnectionException e)
            {
                throw e;
            }
        }
    }
}
