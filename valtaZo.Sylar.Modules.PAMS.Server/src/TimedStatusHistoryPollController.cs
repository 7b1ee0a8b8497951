using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    /// <summary>
    /// Class for controlling HTTP requests for timed statuses
    /// </summary>
    internal sealed class TimedStatusHistoryPollController : TimeDataPollControllerBase2<TimedStatus, TimedStatusRecord>
    {
        private readonly IPamsDataCache _cacheService;
        private readonly Root _root;
        private readonly ServerRoot _serverRoot;

        private DateTime? _lastModified;

        /// <summary>
        /// Creates a poll controller for timed statuses.
        /// </summary>
        /// <param name="eventAggregator"></param>
        /// <param name="statusService"></param>
        /// <param name="timeSpanService"></param>
        /// <param name="scheduler"></param>
        /// <param name="cacheService"></param>
        /// <param name="dataService"></param>
        /// <param name="root"></param>
        /// <param name="serverRoot"></param>
        public TimedStatusHistoryPollController(IEventAggregator eventAggregator, IStatusService statusService, ITimeSpanService timeSpanService, IPamsDataCache cacheService, ISchedulerService scheduler, IEventBasedAsynchronousDataService dataService, Root root, ServerRoot serverRoot)
            : base(statusService, timeSpanService, eventAggregator, scheduler, dataService, root, serverRoot, serverRoot.TimedStatusHistoryReferenceCounter)
        {
            _cacheService = cacheService;
            _root = root;
            _serverRoot = serverRoot;
        }

        public override TimeSpan PollInterval
        {
            get
            {
                return Properties.Settings.Default.TimedStatusHistoryPollTime;
            }
        }

        public override TimeSpan ErrorPollInterval
        {
            get
            {
                return TimeSpan.FromSeconds(60);
            }
        }

        protected override void RegisterGetListCompletedEvent(IEventBasedAsynchronousDataService dataService, GetListCompletedEventHandler<TimedStatus> eventHandler)
        {
            dataService.GetTimedStatusHistoryCompleted += eventHandler;
        }

        /// <summary>
        /// Resets the last modified time and loads cached records.
        /// </summary>
        protected override bool LoadCache(ICollection<TimedStatusRecord> entities, out string sourceIdentificationString, out DateTime queryUtcStartTime)
        {
            _lastModified = null;
            return _cacheService.TryLoad(entities, _serverRoot.MasterData, out sourceIdentificationString, out queryUtcStartTime);
        }

        protected override void SaveCache(string sourceIdentificationString, DateTime utcQueryStartTime)
        {
            if (_lastModified.HasValue)
            {
                _cacheService.Save(_serverRoot.TimedStatusHistory, sourceIdentificationString, utcQueryStartTime);
            }
        }

        protected override void SendAsyncRequest(IEventBasedAsynchronousDataService dataService, bool isFirstQuery, DateTime? startTime, DateTime? endTime, Status status, object userState)
        {
            status.Message = "Updating timed status history from PAMS server";
            status.AdditionalInfo = $"Modified={_lastModified}";

            SessionToken token = _serverRoot.SessionToken;

            if (_root.TimeMode == TimeMode.Present)
            {
                // Get since _lastModified or since startTime
                if (!_lastModified.HasValue)
                {
                    dataService.GetTimedStatusHistoryAsync(token, null, startTime, null, null, userState);
                }
                else
                {
                    dataService.GetTimedStatusHistoryAsync(token, null, null, null, _lastModified, userState);
                }
            }
            else
            {
                // Load a fixed amount after the replay time, and every update after that.
                // When new data arrives, the controller will quickly jump forward outside the query window,
                // and for that case, we must allow modified query again, which we do by just not filtering on the time range.
                if (isFirstQuery || !_lastModified.HasValue)
                {
                    dataService.GetTimedStatusHistoryAsync(token, null, startTime, endTime, null, userState);
                }
                else
                {
                    dataService.GetTimedStatusHistoryAsync(token, null, null, null, _lastModified, userState);
                }
            }
        }

        protected override TimedStatusRecord ToEntity(TimedStatus dto)
        {
            return TimedStatusRecordTranslator.ToEntity(dto, _serverRoot.MasterData);
        }


        protected override IList<TimedStatusRecord> UpdateEntities(IEnumerable<TimedStatusRecord> entities)
        {
            foreach (TimedStatusRecord entity in entities)
            {
                UpdateLastModifiedTime(entity);
            }

            return _serverRoot.UpdateTimedStatusRecords(entities);
        }

        /// <summary>
        /// Advances the last modified time, unless the record lies too far in the future.
        /// </summary>
        private void UpdateLastModifiedTime(TimedStatusRecord entity)
        {
            if (entity.UtcLastModified > (_lastModified ?? DateTime.MinValue))
            {
                // Disregard updates whose start or end lies further ahead of the last modified time than the allowed negative latency
                DateTime time = entity.UtcStart ?? entity.UtcEnd ?? DateTime.MaxValue;

                if (time - entity.UtcLastModified > Properties.Settings.Default.MaxNegativeLatency)
                {
                    string message = "Disregarding last modified time due to futuristic start and/or end date";
                    string tail = "UtcStart: " + entity.UtcStart + ", UtcEnd: " + entity.UtcEnd + ", UtcLastModified: " + entity.UtcLastModified;
                    Trace.TraceWarning(message + ": " + tail);
                }
                else
                {
                    _lastModified = entity.UtcLastModified;
                }
            }
        }

        protected override bool IsInTimeSpan(TimedStatusRecord entity, DateTime startTime, DateTime endTime)
        {
            return (entity.UtcEnd ?? DateTime.MaxValue) >= startTime && entity.UtcStart < endTime;
        }

        protected override IEnumerable<TimedStatusRecord> GetEntities()
        {
            return _serverRoot.TimedStatusHistory;
        }

        protected override void RemoveEntities(IEnumerable<TimedStatusRecord> entities)
        {
            _serverRoot.RemoveTimedStatusRecords(entities);
        }

        protected override IList<TimedStatusRecord> ClearEntities()
        {
            List<TimedStatusRecord> removedEntities = _serverRoot.TimedStatusHistory.ToList();
            _serverRoot.ClearTimedStatusRecords();
            return removedEntities;
        }
    }
}
