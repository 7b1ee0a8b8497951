/*
 * Fetches the operator text message history from the server on a timer and passes the results into
 * MessagingRoot. The overrides are hooks for the base poll class. They send the request, register
 * the completion event, convert each TextMessage with ToEntity and merge the entities through
 * UpdateEntities. They also expose the shared list for time-span checks, removal and clearing.
 * _lastModified records the newest accepted modification time. After the first query it is sent
 * with every request, and ClearEntities resets it so that the next request is built as a first
 * query again.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using valtaZo.Sylar.Modules.PAMS.Server.Properties;
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace valtaZo.Sylar.Modules.PAMS.Messaging
{
    sealed class OperatorMessageHistoryPollController : TimeDataPollControllerBase2<TextMessage, OperatorMessage>
    {
        IPamsDataCache _cacheService;
        Root _root;
        ServerRoot _serverRoot;
        MessagingRoot _messagingRoot;
        /// <summary>
        /// Null until the first message with a usable modification time arrives, and again after
        /// ClearEntities.
        /// </summary>
        DateTime? _lastModified = null;

        public OperatorMessageHistoryPollController(IEventAggregator eventAggregator, IStatusService statusService, ITimeSpanService timeSpanService, IPamsDataCache cacheService, ISchedulerService scheduler, IEventBasedAsynchronousDataService dataService, Root root, ServerRoot serverRoot, MessagingRoot messagingRoot)
            : base(statusService, timeSpanService, eventAggregator, scheduler, dataService, root, serverRoot, messagingRoot.OperatorMessageHistoryReferenceCounter)
        {
            this._cacheService = cacheService;
            this._root = root;
            this._serverRoot = serverRoot;
            this._messagingRoot = messagingRoot;
        }

        public override TimeSpan PollInterval
        {
            get
            {
                return Properties.Settings.Default.OperatorMessagePollInterval;
            }
        }

        public override TimeSpan ErrorPollInterval
        {
            get
            {
                // Fixed at one minute regardless of the configured normal poll interval.
                return TimeSpan.FromSeconds(60);
            }
        }

        protected override void RegisterGetListCompletedEvent(IEventBasedAsynchronousDataService dataService, GetListCompletedEventHandler<TextMessage> eventHandler)
        {
            dataService.GetOperatorTxtHistoryCompleted += eventHandler;
        }

        protected override bool LoadCache(ICollection<OperatorMessage> entities, out string sourceIdentificationString, out DateTime queryUtcStartTime)
        {
            sourceIdentificationString = string.Empty;
            queryUtcStartTime = DateTime.MinValue;
            // The two assignments above only matter because out parameters must be set; TryLoad
            // overwrites them.
            return _cacheService.TryLoad(entities, _serverRoot.MasterData, out sourceIdentificationString, out queryUtcStartTime);
        }

        protected override void SaveCache(string sourceIdentificationString, DateTime utcQueryStartTime)
        {
            // Nothing is written until at least one modification time has been accepted.
            if (this._lastModified != null)
            {
                _cacheService.Save(this._messagingRoot.OperatorMessageHistory, sourceIdentificationString, utcQueryStartTime);
            }
        }

        protected override void SendAsyncRequest(IEventBasedAsynchronousDataService dataService, bool isFirstQuery, DateTime? startTime, DateTime? endTime, Status status, object userState)
        {
            status.Message = "Updating operator messages from PAMS server";
            status.AdditionalInfo = string.Format("Modified={0}", _lastModified);

            var sessionToken = _serverRoot.SessionToken;

            // In live mode only a start time is given. Later polls send just the last modified
            // time, so the server is not asked for the whole range again.
            if (_root.TimeMode == TimeMode.Present)
            {
                // A first query, or a poll with no accepted modification time yet, asks from
                // startTime with no end.
                if (isFirstQuery || this._lastModified == null)
                {
                    dataService.GetOperatorTxtHistoryAsync(sessionToken, null, startTime, null, this._lastModified, userState);
                }
                else
                {
                    dataService.GetOperatorTxtHistoryAsync(sessionToken, null, null, null, this._lastModified, userState);
                }
            }
            else
            {
                // Outside live mode the start and end range is always sent; after the first query
                // the last modified time is added to it.
                if (isFirstQuery || this._lastModified == null)
                {
                    dataService.GetOperatorTxtHistoryAsync(sessionToken, null, startTime, endTime, null, userState);
                }
                else
                {
                    dataService.GetOperatorTxtHistoryAsync(sessionToken, null, startTime, endTime, this._lastModified, userState);
                }
            }
        }

        protected override OperatorMessage ToEntity(TextMessage dto)
        {
            return OperatorMessageTranslator.ToEntity(dto, _serverRoot.MasterData);
        }

        protected override IList<OperatorMessage> UpdateEntities(IEnumerable<OperatorMessage> entities)
        {
            // Every entity advances the modification time here, including ones MessagingRoot later
            // skips because of JSON text.
            foreach (var o in entities)
            {
                UpdateLastModifiedTime(o);
            }

            return _messagingRoot.UpdateOperatorMessages(entities);
        }

        private void UpdateLastModifiedTime(OperatorMessage entity)
        {
            // Only times newer than the current value count; null compares as DateTime.MinValue,
            // so the first message always qualifies.
            if (entity.UtcLastModified > (this._lastModified ?? DateTime.MinValue))
            {
                // Disregard last modified if sent time is newer by x time, this could be a fault data server pc time.
                if ((entity.UtcSent ?? DateTime.MaxValue) - entity.UtcLastModified > Settings.Default.MaxNegativeLatency)
                {
                    Trace.TraceWarning("Disregarding last modified time due to futuristic load date" + ": UtcSent: " + entity.UtcSent.ToString() + ", UtcLastModified: " + entity.UtcLastModified.ToString());
                }
                else
                {
                    this._lastModified = entity.UtcLastModified;
                }
            }
        }

        protected override bool IsInTimeSpan(OperatorMessage entity, DateTime startDate, DateTime endDate)
        {
            // The range is half-open: a message sent exactly at endDate is outside it, and one
            // with no sent time never matches.
            if (entity.UtcSent != null && entity.UtcSent >= startDate && entity.UtcSent < endDate)
                return true;
            else
                return false;
        }

        protected override IEnumerable<OperatorMessage> GetEntities()
        {
            return _messagingRoot.OperatorMessageHistory;
        }

        protected override void RemoveEntities(IEnumerable<OperatorMessage> entities)
        {
            _messagingRoot.RemoveOperatorMessages(entities);
        }

        protected override IList<OperatorMessage> ClearEntities()
        {
            var result = _messagingRoot.ClearOperatorMessages();
            // Resetting makes the next SendAsyncRequest take the first-query branch and fetch from
            // the start time again.
            this._lastModified = null;

            return result;
        }
    }
}
