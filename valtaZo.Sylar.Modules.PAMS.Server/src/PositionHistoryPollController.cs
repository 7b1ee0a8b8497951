/*
 * Polls the server for GNSS position history through the base poll controller, turning each
 * GnssPosition into a GpsPosition against the master data and handing it to ServerRoot. _lastId
 * holds the highest position id received and is sent with every request; a first query clears it.
 * The local cache is saved only once at least one position has advanced _lastId, and polling stops
 * when the site uses the push data interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using valtaZo.Sylar.Modules.PAMS.Server.Properties;
using Root = valtaZo.Sylar.Infrastructure.Root;
using GnssPosition = valtaZo.PAMS.DataAccess.GnssPosition;

namespace valtaZo.Sylar.Modules.PAMS.Server {
	internal sealed class PositionHistoryPollController : TimeDataPollControllerBase2<GnssPosition, GpsPosition> {
		public PositionHistoryPollController(IEventAggregator eventAggregator, IStatusService statusService, ITimeSpanService timeSpanService, IPamsDataCache cacheService, ISchedulerService scheduler, IEventBasedAsynchronousDataService dataService, Root root, ServerRoot serverRoot)
			: base(statusService, timeSpanService, eventAggregator, scheduler, dataService, root, serverRoot, serverRoot.PositionHistoryReferenceCounter) {
			_cacheService = cacheService;
			_root = root;
			_serverRoot = serverRoot;
		}

		public override TimeSpan PollInterval {
			get { return Settings.Default.PositionPollInterval; }
		}

		public override TimeSpan ErrorPollInterval {
			get { return TimeSpan.FromSeconds(60); }
		}

		protected override void RegisterGetListCompletedEvent(IEventBasedAsynchronousDataService dataService, GetListCompletedEventHandler<GnssPosition> eventHandler) {
			dataService.GetPositionHistoryCompleted += eventHandler;
		}

		protected override bool LoadCache(ICollection<GpsPosition> entities, out string sourceIdentificationString, out DateTime queryUtcStartTime) {
			return _cacheService.TryLoad(entities, _serverRoot.MasterData, out sourceIdentificationString, out queryUtcStartTime);
		}

		protected override void SaveCache(string sourceIdentificationString, DateTime utcQueryStartTime) {
			// _lastId stays null until UpdateEntities has seen a position with a positive id, so
			// an empty first poll writes no cache.
			if (_lastId != null) {
				_cacheService.Save(_serverRoot.PositionHistory, sourceIdentificationString, utcQueryStartTime);
			}
		}

		#region Communication

		protected override void SendAsyncRequest(IEventBasedAsynchronousDataService dataService, bool isFirstQuery, DateTime? startTime, DateTime? endTime, Status status, object userState) {
			if (isFirstQuery) {
				_lastId = null;
			}
			status.Message = "Updating position history from PAMS server";
			status.AdditionalInfo = "LastId=" + _lastId;
			var token = _serverRoot.SessionToken;
			// In past (replay) mode the end time is sent as null, so the request is bounded only
			// by the start time and _lastId.
			if (_root.TimeMode == TimeMode.Past) {
				dataService.GetPositionsAsync(token, null, startTime, null, _lastId, userState);
			} else {
				dataService.GetPositionsAsync(token, null, startTime, endTime, _lastId, userState);
			}
		}

		protected override GpsPosition ToEntity(GnssPosition dto) {
			return GpsPositionTranslator.ToEntity(dto, _serverRoot.MasterData);
		}

		protected override IList<GpsPosition> UpdateEntities(IEnumerable<GpsPosition> entities) {
			// _lastId is advanced before the positions are passed on, covering every entity of the
			// batch whatever UpdatePositions returns.
			foreach (var entity in entities) {
				UpdateLastId(entity);
			}
			return _serverRoot.UpdatePositions(entities);
		}

		private void UpdateLastId(GpsPosition entity) {
			// A null id counts as 0, so ids of 0 or below never set it; from ids 5, 12, 9 it ends
			// at 12.
			if (entity.Id > (_lastId ?? 0)) {
				_lastId = entity.Id;
			}
		}

		protected override bool IsInTimeSpan(GpsPosition entity, DateTime startTime, DateTime endTime) {
			// Both ends of the span are inclusive.
			return entity.UtcDate >= startTime && entity.UtcDate <= endTime;
		}

		#endregion

		#region Database

		protected override IEnumerable<GpsPosition> GetEntities() {
			return _serverRoot.PositionHistory;
		}

		protected override void RemoveEntities(IEnumerable<GpsPosition> entities) {
			_serverRoot.RemovePositions(entities);
		}

		protected override IList<GpsPosition> ClearEntities() {
			// The copy is taken before ClearPositions, so the returned list still holds the
			// removed positions.
			var removedPositions = _serverRoot.PositionHistory.ToList();
			_serverRoot.ClearPositions();
			return removedPositions;
		}
		#endregion

		#region Performance Optimisation via Webhooks

		protected override bool KeepPolling() {
			return !_serverRoot.SiteSettings.UsePushDataInterface;
		}
		#endregion

		#region Fields

		private readonly IPamsDataCache _cacheService;
		private readonly Root _root;
		private readonly ServerRoot _serverRoot;
		private long? _lastId;

		#endregion
	}
}
