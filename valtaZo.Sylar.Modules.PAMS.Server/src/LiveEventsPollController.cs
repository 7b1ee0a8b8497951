/*
 * Polls the PAMS server for the currently active events, using the inherited polling loop with the
 * two intervals and the live-events reference counter passed to the base. Each request uses a new
 * event-based data service. The returned DTOs are translated and reconciled by id against the
 * server root's LiveEvents, removing events that are no longer reported and copying or adding the
 * rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.PAMS.DataAccess;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    internal sealed class LiveEventsPollController : DataPollControllerBase<PamsEvent>
    {
        readonly ServerRoot _serverRoot;

        public LiveEventsPollController(IUnityContainer container, IEventAggregator eventAggregator, IStatusService statusService, ServerRoot serverRoot)
            : base(container, eventAggregator, statusService, serverRoot, TimeSpan.FromSeconds(30), TimeSpan.FromSeconds(60), serverRoot.LiveEventsReferenceCounter)
        {
            _serverRoot = serverRoot;
        }

        protected override void SendAsyncRequest(Status status, object userState)
        {
            status.Message = "Updating active events from PAMS server";

            // A new service object is created for each request. Its completion event goes to the
            // inherited handler, which gets userState back.
            var service = new EventBasedAsynchronousDataService();
            service.GetLiveEventsCompleted += _pamsDataService_GetListCompleted;
            service.GetLiveEventsAsync(_serverRoot.SessionToken, userState);
        }

        protected override void AddEntities(IEnumerable<PamsEvent> dtos, Status status)
        {
            // The dictionary is keyed by event id, so if the server returns one id twice, the
            // later DTO wins.
            var activeEvents = new Dictionary<long, Event>();
            foreach (var dto in dtos)
            {
                activeEvents[dto.Id] = Data.EventTranslator.ToEntity(dto, _serverRoot.MasterData);
            }
            
            // Remove anything no longer active
            foreach (var ev in _serverRoot.LiveEvents.Where(ev => !activeEvents.ContainsKey(ev.Id)).ToList())
            {
                // The query above is materialised with ToList first, so LiveEvents is not changed
                // while it is being enumerated.
                _serverRoot.LiveEvents.Remove(ev);
            }

            // Update any remaining ones
            foreach (var ev in activeEvents.Values)
            {
                _serverRoot.LiveEvents.CopyOrAddEntity(ev);
            }

            // Removals run before the copy or add step, so this count is exactly the set of events
            // in the latest response.
            status.Epilog = string.Format("Got {0}", _serverRoot.LiveEvents.Count);
        }

        protected override void ClearEntities()
        {
            _serverRoot.LiveEvents.Clear();
        }
    }
}
