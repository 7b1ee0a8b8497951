/*
 * Polls the server for assignments. It hands the model's assignment reference counter to the
 * shared poll base, clears the model's assignments when asked, and sends one GetAssignmentsAsync
 * request per poll.
 */
using valtaZo.Sylar.Common;
using Microsoft.Practices.Prism.Events;
using System;
using System.Threading.Tasks;


namespace valtaZo.Sylar.Modules.MachineGuidance
{
    public class AssignmentsPollController : PollControllerBase
    {
        public AssignmentsPollController(Model serverRoot, IMachineGuidanceClient guidanceClient, ISchedulerService scheduler, IEventAggregator eventAggregator)
            : base(serverRoot, guidanceClient, scheduler, eventAggregator, serverRoot.AssignmentsReferenceCounter)
        {
        }

        protected override void ClearEntities()
        {
            _serverRoot.ClearAssignments();
        }

        /// <summary>
        /// Returns true once the request has completed. A FileServerConnectionException is rethrown
        /// to the caller.
        /// </summary>
        protected override async Task<bool> TrySendAsyncRequest()
        {
            try
            {
                await _fileManagerClient.GetAssignmentsAsync();
                return true;
            }
            catch (FileServerConnectionException e)
            {
                throw e;
            }
        }
    }
}
