/*
 * Polls dozer push cycles, converts each DTO through the translator with the server master data,
 * and stores the results in ServerRoot. After a first query by time range, later queries fetch
 * only cycles modified since the newest trusted UtcLastModified. A cycle whose start or end lies
 * too far after its modification time does not advance that mark. The mark also controls caching:
 * LoadCache resets it, and SaveCache writes the cycles only once the mark has been set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	public sealed class DozerPushCycleHistoryPollController : TimeDataPollControllerBase2<valtaZo.PAMS.DataAccess.DozerPushCycle, DozerPushCycle>
	{
		private readonly IPamsDataCache _cacheService;
		private readonly Root _root;
		private readonly ServerRoot _serverRoot;
		private DateTime? _lastModified;

		public DozerPushCycleHistoryPollController(IEventAggregator eventAggregator, IStatusService statusService, ITimeSpanService timeSpanService, IPamsDataCache cacheService, ISchedulerService scheduler, IEventBasedAsynchronousDataService dataService, Root root, ServerRoot serverRoot)
			: base(statusService, timeSpanService, eventAggregator, scheduler, dataService, root, serverRoot, serverRoot.DozerPushCyclesReferenceCounter)
		{
			_cacheService = cacheService;
			_root = root;
			_serverRoot = serverRoot;
		}

		public override TimeSpan PollInterval
		{
			get { return Properties.Settings.Default.DozerPushCyclePollInterval; }
		}

		public override TimeSpan ErrorPollInterval
		{
			// After a failure, polling retries every 60 seconds.
			get { return TimeSpan.FromSeconds(60); }
		}

		protected override void RegisterGetListCompletedEvent(IEventBasedAsynchronousDataService dataService, GetListCompletedEventHandler<valtaZo.PAMS.DataAccess.DozerPushCycle> eventHandler)
		{
			dataService.GetDozerPushCyclesCompleted += eventHandler;
		}

		protected override bool LoadCache(ICollection<DozerPushCycle> entities, out string sourceIdentificationString, out DateTime queryUtcStartTime)
		{
			// Resetting the mark makes the first request after a cache load a time-range query
			// rather than an incremental one.
			_lastModified = null;
			return _cacheService.TryLoad(entities, _serverRoot.MasterData, out sourceIdentificationString, out queryUtcStartTime);
		}

		protected override void SaveCache(string sourceIdentificationString, DateTime utcQueryStartTime)
		{
			// No save occurs until at least one cycle has advanced _lastModified since the last
			// LoadCache.
			if (_lastModified.HasValue)
			{
				_cacheService.Save(_serverRoot.DozerPushCycles, sourceIdentificationString, utcQueryStartTime);
			}
		}

		/// <summary>
		/// In Present mode, the first query runs from startTime with no end, and later queries are
		/// incremental. In other modes, the first query, or any query before a mark exists, is
		/// bounded by startTime and endTime.
		/// </summary>
		protected override void SendAsyncRequest(IEventBasedAsynchronousDataService dataService, bool isFirstQuery, DateTime? startTime, DateTime? endTime, Status status, object userState)
		{
			status.Message = "Updating dozer push cycles from PAMS server";
			status.AdditionalInfo = $"Modified={_lastModified}";

			SessionToken token = _serverRoot.SessionToken;

			if (_root.TimeMode == TimeMode.Present)
			{
				if (!_lastModified.HasValue)
				{
					dataService.GetDozerPushCyclesAsync(token, null, startTime, null, null, userState);
				}
				else
				{
					dataService.GetDozerPushCyclesAsync(token, null, null, null, _lastModified, userState);
				}
			}
			else
			{
				if (isFirstQuery || !_lastModified.HasValue)
				{
					dataService.GetDozerPushCyclesAsync(token, null, startTime, endTime, null, userState);
				}
				else
				{
					dataService.GetDozerPushCyclesAsync(token, null, null, null, _lastModified, userState);
				}
			}
		}

		protected override DozerPushCycle ToEntity(valtaZo.PAMS.DataAccess.DozerPushCycle dto)
		{
			return Data.DozerPushCycleTranslator.ToEntity(dto, _serverRoot.MasterData);
		}

		/// <summary>
		/// Advances the modification mark over the whole batch, then returns
		/// ServerRoot.UpdateDozerPushCycles's result.
		/// </summary>
		protected override IList<DozerPushCycle> UpdateEntities(IEnumerable<DozerPushCycle> entities)
		{
			IList<DozerPushCycle> _ = new List<DozerPushCycle>(entities.Count());

			foreach (DozerPushCycle entity in entities)
			{
				UpdateLastModifiedTime(entity);
			}

			return _serverRoot.UpdateDozerPushCycles(entities);
		}

		private void UpdateLastModifiedTime(DozerPushCycle entity)
		{
			if (entity.UtcLastModified > (_lastModified ?? DateTime.MinValue))
			{
				// The reference time is UtcStart, or UtcEnd if there is no start. With neither,
				// DateTime.MaxValue makes the difference huge, so the cycle never moves the mark.
				DateTime start = entity.UtcStart ?? entity.UtcEnd ?? DateTime.MaxValue;

				// For example, a cycle starting at 12:10 and last modified at 12:00 gives a
				// difference of 10 minutes. If that exceeds MaxNegativeLatency, the timestamp is
				// ignored, so a future-dated record cannot push the incremental query past changes
				// not yet fetched.
				if ((start - entity.UtcLastModified) > Properties.Settings.Default.MaxNegativeLatency)
				{
					Trace.TraceWarning($"Disregarding last modified time due to futuristic start and/or end date: UtcStart: {entity.UtcStart}, UtcEnd: {entity.UtcEnd}, UtcLastModified: {entity.UtcLastModified}");
				}
				else
				{
					_lastModified = entity.UtcLastModified;
				}
			}
		}

		protected override bool IsInTimeSpan(DozerPushCycle entity, DateTime startTime, DateTime endTime)
		{
			// UtcStart is nullable, so a cycle without a start compares false and is never in
			// span. The span is half-open, excluding endTime.
			return entity.UtcStart >= startTime && entity.UtcStart < endTime;
		}

		protected override IEnumerable<DozerPushCycle> GetEntities()
		{
			return _serverRoot.DozerPushCycles;
		}

		protected override void RemoveEntities(IEnumerable<DozerPushCycle> entities)
		{
			_serverRoot.RemoveDozerPushCycles(entities);
		}

		protected override IList<DozerPushCycle> ClearEntities()
		{
			// A snapshot is taken before clearing so the caller receives the removed cycles.
			List<DozerPushCycle> removed = _serverRoot.DozerPushCycles.ToList();
			_serverRoot.ClearDozerPushCycles();
			return removed;
		}
	}
}
