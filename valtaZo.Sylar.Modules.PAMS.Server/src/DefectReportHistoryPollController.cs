/*
 * Polls defect report history, converts each DTO through the translator with the server master
 * data, and stores the results in ServerRoot. After a first query by time range, later queries ask
 * only for records modified since the newest UtcLastModified seen so far. Loading the cache resets
 * that mark, and SaveCache writes nothing, so defect reports are not persisted by this controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public sealed class DefectReportHistoryPollController : TimeDataPollControllerBase2<valtaZo.PAMS.DataAccess.DefectReport, DefectReport>
	{
		private readonly IPamsDataCache _cacheService;
		private readonly Root _root;
		private readonly ServerRoot _serverRoot;
		private DateTime? _lastModified;

		public DefectReportHistoryPollController(IStatusService statusService, ITimeSpanService timeSpanService, IEventAggregator eventAggregator, IPamsDataCache cacheService, ISchedulerService scheduler, IEventBasedAsynchronousDataService dataService, Root root, ServerRoot serverRoot, ReferenceCounter referenceCounter)
			: base(statusService, timeSpanService, eventAggregator, scheduler, dataService, root, serverRoot, serverRoot.DefectReportsReferenceCounter)
		{
			_cacheService = cacheService;
			_root = root;
			_serverRoot = serverRoot;
		}

		public override TimeSpan PollInterval
		{
			get { return Properties.Settings.Default.DefectReportPollInterval; }
		}

		public override TimeSpan ErrorPollInterval
		{
			// After a failure, the retry interval is fixed at five minutes, unlike the regular
			// interval, which comes from settings.
			get { return TimeSpan.FromMinutes(5); }
		}

		protected override void RegisterGetListCompletedEvent(IEventBasedAsynchronousDataService dataService, GetListCompletedEventHandler<valtaZo.PAMS.DataAccess.DefectReport> eventHandler)
		{
			dataService.GetDefectReportHistoryCompleted += eventHandler;
		}

		/// <summary>
		/// Clearing _lastModified makes the next request a full time-range query instead of an
		/// incremental one.
		/// </summary>
		protected override bool LoadCache(ICollection<DefectReport> entities, out string sourceIdentificationString, out DateTime queryUtcStartTime)
		{
			_lastModified = null;
			return _cacheService.TryLoad(entities, _serverRoot.MasterData, out sourceIdentificationString, out queryUtcStartTime);
		}

		protected override void SaveCache(string sourceIdentificationString, DateTime utcQueryStartTime)
		{
		}

		/// <summary>
		/// In Present mode, the first query covers startTime onward with no end, and later queries
		/// are incremental by _lastModified. In other modes, the first query, or any query before a
		/// modification time is known, is bounded by startTime and endTime.
		/// </summary>
		protected override void SendAsyncRequest(IEventBasedAsynchronousDataService dataService, bool isFirstQuery, DateTime? startTime, DateTime? endTime, Status status, object userState)
		{
			status.Message = "Updating defect reports from PAMS server";
			status.AdditionalInfo = $"Modified={_lastModified}";

			SessionToken token = _serverRoot.SessionToken;

			if (_root.TimeMode == TimeMode.Present)
			{
				if (!_lastModified.HasValue)
				{
					dataService.GetDefectReportHistoryAsync(token, null, startTime, null, null, userState);
				}
				else
				{
					dataService.GetDefectReportHistoryAsync(token, null, null, null, _lastModified, userState);
				}
			}
			else
			{
				if (isFirstQuery || !_lastModified.HasValue)
				{
					dataService.GetDefectReportHistoryAsync(token, null, startTime, endTime, null, userState);
				}
				else
				{
					dataService.GetDefectReportHistoryAsync(token, null, null, null, _lastModified, userState);
				}
			}
		}

		protected override DefectReport ToEntity(valtaZo.PAMS.DataAccess.DefectReport dto)
		{
			return Data.DefectReportTranslator.ToEntity(dto, _serverRoot.MasterData);
		}

		/// <summary>
		/// Advances _lastModified to the largest UtcLastModified in the batch, then returns
		/// whatever ServerRoot.UpdateDefectReports returns.
		/// </summary>
		protected override IList<DefectReport> UpdateEntities(IEnumerable<DefectReport> entities)
		{
			IList<DefectReport> _ = new List<DefectReport>(entities.Count());

			foreach (DefectReport entity in entities)
			{
				UpdateLastModifiedTime(entity);
			}

			return _serverRoot.UpdateDefectReports(entities);
		}

		/// <summary>
		/// A null mark counts as DateTime.MinValue. For example, if batches carry 10:00 and then
		/// 10:05 and 09:50, the mark ends at 10:05, because it only moves forward.
		/// </summary>
		private void UpdateLastModifiedTime(DefectReport entity)
		{
			if (entity.UtcLastModified > (_lastModified ?? DateTime.MinValue))
			{
				_lastModified = entity.UtcLastModified;
			}
		}

		protected override bool IsInTimeSpan(DefectReport entity, DateTime startTime, DateTime endTime)
		{
			// The span is half-open: a report starting exactly at endTime falls outside it.
			return entity.UtcStart >= startTime && entity.UtcStart < endTime;
		}

		protected override IEnumerable<DefectReport> GetEntities()
		{
			return _serverRoot.DefectReports;
		}

		protected override void RemoveEntities(IEnumerable<DefectReport> entities)
		{
			_serverRoot.RemoveDefectReports(entities);
		}

		protected override IList<DefectReport> ClearEntities()
		{
			// A snapshot is taken before clearing so the caller still receives the removed
			// reports.
			List<DefectReport> removed = _serverRoot.DefectReports.ToList();
			_serverRoot.ClearDefectReports();
			return removed;
		}
	}
}
