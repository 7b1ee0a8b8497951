/*
 * Polls live parameter values every 10 seconds, or every 60 seconds after an error. Each request
 * asks only for changes since the newest update time seen so far. A request for a new live
 * parameter, or ClearEntities, resets that time to null so the next poll fetches everything.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using System;
using System.Linq;
using System.Collections.Generic;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    sealed class LiveParametersPollController : DataPollControllerBase<valtaZo.PAMS.DataAccess.ParameterValue>
    {
        private readonly ServerRoot _serverRoot;
        /// <summary>
        /// Null means that no update time has been seen yet, and it is sent as null in the request.
        /// </summary>
        private DateTime? _utcLastParameterUpdateTime;

        public LiveParametersPollController(
            IUnityContainer container,
            IEventAggregator eventAggregator,
            IStatusService statusService,
            ServerRoot serverRoot)
            : base(
            container,
            eventAggregator,
            statusService,
            serverRoot,
            TimeSpan.FromSeconds(10), 
            TimeSpan.FromSeconds(60), 
            serverRoot.LiveParametersReferenceCounter)
        {
            _serverRoot = serverRoot;
        }

        private void RegisterEventHandlers()
        {
            _serverRoot.NewLiveParameterRequested += new NewLiveParameterRequestedEventHandler(Instance_NewLiveParameterRequested);
        }

        private void Instance_NewLiveParameterRequested(object sender, NewLiveParameterRequestedEventArgs e)
        {
            _utcLastParameterUpdateTime = null;
            Invalidate();
        }

        /// <summary>
        /// Adds this class's subscription before the base start logic runs.
        /// </summary>
        protected override void OnStarted()
        {
            RegisterEventHandlers();
            base.OnStarted();
        }

        protected override void SendAsyncRequest(Infrastructure.Status status, object userState)
        {
            status.Message = "Updating live parameters from PAMS server";
            status.AdditionalInfo = string.Format("LastParameterUpdateTime={0}", _utcLastParameterUpdateTime);

            // Force at least one
            uint[] parameterIds = _serverRoot.ParameterIds.Any() ? _serverRoot.ParameterIds.ToArray() : new uint[] { 0 }; // id=0 should never exist

            // A new service instance is created for each request, and its completion is routed
            // through userState to the base handler.
            EventBasedAsynchronousDataService service = new EventBasedAsynchronousDataService();
            service.GetLiveParametersCompleted += new GetListCompletedEventHandler<valtaZo.PAMS.DataAccess.ParameterValue>(_pamsDataService_GetListCompleted);
            service.GetLiveParametersAsync(_serverRoot.SessionToken, parameterIds, _utcLastParameterUpdateTime, userState);

        }

        protected override void AddEntities(IEnumerable<valtaZo.PAMS.DataAccess.ParameterValue> entities, Status status)
        {
            // Select is deferred, so ToEntity runs again each time nativeEntities is enumerated,
            // here in the loop and in UpdateLiveParameterValues.
            IEnumerable<ParameterValue> nativeEntities = entities.Select(dto => Data.ParameterValueTranslator.ToEntity(dto, _serverRoot.MasterData));

            foreach (ParameterValue entity in nativeEntities)
            {
                // && binds tighter than ||. A lifted > against a null time is false, so the first
                // clause sets the initial value. Example: starting from null, entries at 10:00,
                // 09:00 and 10:05 leave 10:05. Entries at DateTime.MinValue never set it.
                if (entity.UtcLastUpdate > DateTime.MinValue && !_utcLastParameterUpdateTime.HasValue ||
                    entity.UtcLastUpdate > _utcLastParameterUpdateTime)
                {
                    _utcLastParameterUpdateTime = entity.UtcLastUpdate;
                }
            }

            _serverRoot.UpdateLiveParameterValues(nativeEntities);
            // Counts the DTOs received, not only those that moved the update time.
            status.Epilog = string.Format("Got {0}", entities.Count().ToString());
        }

        protected override void ClearEntities()
        {
            _utcLastParameterUpdateTime = null;
        }
    }
}
