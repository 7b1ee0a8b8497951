/*
 * Polls service meter history from the PAMS server through the base poller, which handles timing,
 * caching and pruning and calls these overrides. Each request is incremental: it carries the
 * highest reading Id or the latest modification time seen so far, chosen by the session's database
 * schema version. Every returned reading advances both watermarks, but only live-meter readings
 * are stored in the server root's history. The watermarks are cleared on the first query after a
 * reset, so that query fetches the whole span.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    internal sealed class ServiceMeterHistoryPollController : TimeDataPollControllerBase2<valtaZo.PAMS.DataAccess.ServiceMeterReading, ServiceMeterReading>
    {
        private readonly IPamsDataCache _cacheService;
        private readonly Root _root;
        private readonly ServerRoot _serverRoot;
        /// <summary>
        /// Highest reading Id processed so far. It is null after a first-query reset until a
        /// reading with Id above zero arrives.
        /// </summary>
        private long? _lastId;
        /// <summary>
        /// Latest UTC last-modified stamp processed so far. Newer schemas send this instead of the
        /// Id.
        /// </summary>
        private DateTime? _lastModified;

        public ServiceMeterHistoryPollController(Microsoft.Practices.Prism.Events.IEventAggregator eventAggregator,
                                                 IStatusService statusService,
                                                 ITimeSpanService timeSpanService,
                                                 IPamsDataCache cacheService,
                                                 ISchedulerService scheduler,
                                                 IEventBasedAsynchronousDataService dataService,
                                                 Root root,
                                                 ServerRoot serverRoot)
            : base(statusService,
                   timeSpanService,
                   eventAggregator,
                   scheduler,
                   dataService,
                   root,
                   serverRoot,
                   serverRoot.ServiceMeterHistoryReferenceCounter)
        {
            _cacheService = cacheService;
            _root = root;
            _serverRoot = serverRoot;
        }

        public override TimeSpan PollInterval => Properties.Settings.Default.ServiceMeterPollInterval;

        /// <summary>
        /// After a failure the next attempt waits a fixed 60 seconds, whatever the configured poll
        /// interval is.
        /// </summary>
        public override TimeSpan ErrorPollInterval => TimeSpan.FromSeconds(60);

        protected override void RegisterGetListCompletedEvent(IEventBasedAsynchronousDataService dataService, GetListCompletedEventHandler<valtaZo.PAMS.DataAccess.ServiceMeterReading> eventHandler)
        {
            dataService.GetServiceMeterHistoryCompleted += eventHandler;
        }

        protected override bool LoadCache(ICollection<ServiceMeterReading> entities, out string sourceIdentificationString, out DateTime queryUtcStartTime)
        {
            return _cacheService.TryLoad(entities, _serverRoot.MasterData, out sourceIdentificationString, out queryUtcStartTime);
        }

        protected override void SaveCache(string sourceIdentificationString, DateTime utcQueryStartTime)
        {
            // The cache is written only once a reading with a positive Id has been processed;
            // otherwise nothing is saved.
            if (_lastId.HasValue)
                _cacheService.Save(_serverRoot.ServiceMeterHistory, sourceIdentificationString, utcQueryStartTime);
        }

        protected override void SendAsyncRequest(IEventBasedAsynchronousDataService dataService, bool isFirstQuery, DateTime? startTime, DateTime? endTime, Status status, object userState)
        {
            // Readings loaded from the cache may already have advanced the watermarks. Clearing
            // them here makes the first query return every reading from the start time, not only
            // newer ones.
            if (isFirstQuery)
            {
                _lastId = null;
                _lastModified = null;
            }
            var sessionToken = _serverRoot.SessionToken;
            status.Message = "Updating service meter history from PAMS server";
            // The schema version is compared as a string. Versions that sort before the fixed
            // value use the Id watermark; the others use the modification-time watermark.
            if (sessionToken.DbSchemaVersion.CompareTo("202310011") < 0)
            {
                status.AdditionalInfo = $"lastId={_lastId}";
                // In present mode the end time is passed as null, so the query stays open-ended
                // and new readings keep arriving. In other modes the span's end bounds the query.
                if (_root.TimeMode == TimeMode.Present)
                    dataService.GetServiceMeterHistoryAsync(sessionToken, null, startTime, null, _lastId, userState);
                else
                    dataService.GetServiceMeterHistoryAsync(sessionToken, null, startTime, endTime, _lastId, userState);
            }
            else
            {
                status.AdditionalInfo = $"Modified={_lastModified}";
                if (_root.TimeMode == TimeMode.Present)
                    dataService.GetServiceMeterHistoryAsync(sessionToken, null, startTime, null, _lastModified, userState);
                else
                    dataService.GetServiceMeterHistoryAsync(sessionToken, null, startTime, endTime, _lastModified, userState);
            }
        }

        protected override ServiceMeterReading ToEntity(valtaZo.PAMS.DataAccess.ServiceMeterReading dto)
        {
            return Data.ServiceMeterReadingTranslator.ToEntity(dto, _serverRoot.MasterData);
        }

        protected override IList<ServiceMeterReading> UpdateEntities(IEnumerable<ServiceMeterReading> entities)
        {
            // Readings of other meters are not stored, but they still advance both watermarks
            // below, so they are not requested again.
            var liveReadings = new List<ServiceMeterReading>(entities.Count());
            foreach (var entity in entities)
            {
                if (entity.MeterId == ServiceMeterId.Live)
                    liveReadings.Add(entity);
                UpdateLastId(entity);
                UpdateLastModifiedTime(entity);
            }
            return _serverRoot.UpdateServiceMeterReadings(liveReadings);
        }

        private void UpdateLastId(ServiceMeterReading entity)
        {
            // A null watermark counts as 0, so the first reading with an Id above zero sets it.
            if (entity.Id > _lastId.GetValueOrDefault())
                _lastId = entity.Id;
        }

        private void UpdateLastModifiedTime(ServiceMeterReading entity)
        {
            // A null watermark counts as DateTime.MinValue, so the first reading with any later
            // stamp sets it.
            if (entity.UtcLastModified > _lastModified.GetValueOrDefault())
                _lastModified = entity.UtcLastModified;
        }

        protected override bool IsInTimeSpan(ServiceMeterReading entity, DateTime startTime, DateTime endTime)
        {
            // Both bounds are inclusive: a reading stamped exactly at the span's end is kept.
            return entity.UtcTimestamp >= startTime && entity.UtcTimestamp <= endTime;
        }

        protected override IEnumerable<ServiceMeterReading> GetEntities()
        {
            return _serverRoot.ServiceMeterHistory;
        }

        protected override void RemoveEntities(IEnumerable<ServiceMeterReading> entities)
        {
            _serverRoot.RemoveServiceMeterReadings(entities);
        }

        protected override IList<ServiceMeterReading> ClearEntities()
        {
            // The history is copied to a list before it is cleared, so the returned readings stay
            // available afterwards.
            var entities = _serverRoot.ServiceMeterHistory.ToList();
            _serverRoot.ClearServiceMeterReadings();
            return entities;
        }
    }
}
