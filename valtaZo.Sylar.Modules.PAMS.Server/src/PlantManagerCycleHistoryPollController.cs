/*
 * Periodically fetches plant manager cycles from the PAMS server through the inherited time-data
 * poll loop. DTOs are translated against master data and merged into the server root.
 * _lastModified is the shared watermark: LoadCache resets it, UpdateEntities raises it from each
 * accepted cycle, SendAsyncRequest uses it to ask only for changes, and SaveCache writes the cache
 * only once it is set. The poll interval comes from application settings, and the error interval
 * is fixed at 60 seconds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Properties;
using valtaZo.PAMS.DataAccess;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	/// <summary>
	/// Periodically get plant manager cycle history.
	/// </summary>
	public sealed class PlantManagerCycleHistoryPollController : TimeDataPollControllerBase2<valtaZo.PAMS.DataAccess.PlantManagerCycle, valtaZo.Sylar.Modules.PAMS.Server.PlantManagerCycle>
	{
		readonly IPamsDataCache _cacheService;
		readonly Root _root;
		readonly ServerRoot _serverRoot;

		// Only the events on the server are relevant
		DateTime? _lastModified;

		public PlantManagerCycleHistoryPollController(IEventAggregator eventAggregator, IStatusService statusService, 
			ITimeSpanService timeSpanService, IPamsDataCache cacheService,
			ISchedulerService scheduler, IEventBasedAsynchronousDataService dataService, Root root, ServerRoot serverRoot)
			: base(statusService, timeSpanService, eventAggregator, scheduler, dataService, root, serverRoot, serverRoot.PlantManagerCyclesReferenceCounter)
		{
			_cacheService = cacheService;
			_root = root;
			_serverRoot = serverRoot;
		}

		public override TimeSpan PollInterval
		{
			get
			{
				return Settings.Default.PlantManagerCyclePollInterval;
			}
		}

		public override TimeSpan ErrorPollInterval
		{
			get
			{
				return TimeSpan.FromSeconds(60);
			}
		}

		protected override void RegisterGetListCompletedEvent(IEventBasedAsynchronousDataService dataService, GetListCompletedEventHandler<valtaZo.PAMS.DataAccess.PlantManagerCycle> eventHandler)
		{
            dataService.GetPlantManagerCycleHistoryCompleted += eventHandler;
		}

		protected override bool LoadCache(System.Collections.Generic.ICollection<valtaZo.Sylar.Modules.PAMS.Server.PlantManagerCycle> entities, out string sourceIdentificationString, out System.DateTime queryUtcStartTime)
		{
			// Clearing the watermark makes the next request a time-range query. It also stops
			// SaveCache from writing until a response sets the watermark again.
			_lastModified = null;

			return _cacheService.TryLoad(entities, _serverRoot.MasterData, out sourceIdentificationString, out queryUtcStartTime);
		}

		protected override void SaveCache(string sourceIdentificationString, System.DateTime utcQueryStartTime)
		{
			// The cache is written only after at least one received cycle has set the watermark.
			if (_lastModified != null)
			{
				_cacheService.Save(_serverRoot.PlantManagerCycles, sourceIdentificationString, utcQueryStartTime);
			}
		}

		protected override void SendAsyncRequest(IEventBasedAsynchronousDataService dataService, bool isFirstQuery, DateTime? startTime, DateTime? endTime, Status status, object userState)
		{
			status.Message = "Updating plant manager cycles from PAMS server";
			status.AdditionalInfo = string.Format("Modified={0}", _lastModified);
			
			var sessionToken = _serverRoot.SessionToken;
			// In present mode, the first request asks for everything from startTime with no end,
			// and later requests ask only for cycles modified since the watermark.
			if (_root.TimeMode == TimeMode.Present)
			{
				if (_lastModified == null)
				{
                    dataService.GetPlantManagerCycleHistoryAsync(sessionToken, null, startTime, null, _lastModified, userState);
				}
				else
				{
                    dataService.GetPlantManagerCycleHistoryAsync(sessionToken, null, null, null, _lastModified, userState);
				}
			}
			else
			{
				// Outside present mode, the first query, or any query made without a watermark,
				// asks for the bounded startTime to endTime range. After that, only modified-since
				// requests are sent.
				if (isFirstQuery || _lastModified == null)
				{
                    dataService.GetPlantManagerCycleHistoryAsync(sessionToken, null, startTime, endTime, null, userState);
				}
				else
				{
                    dataService.GetPlantManagerCycleHistoryAsync(sessionToken, null, null, null, _lastModified, userState);
				}
			}
		}

		protected override valtaZo.Sylar.Modules.PAMS.Server.PlantManagerCycle ToEntity(valtaZo.PAMS.DataAccess.PlantManagerCycle dto)
		{
			return PlantManagerCycleTranslator.ToEntity(dto, _serverRoot.MasterData);
		}

		protected override IList<valtaZo.Sylar.Modules.PAMS.Server.PlantManagerCycle> UpdateEntities(IEnumerable<valtaZo.Sylar.Modules.PAMS.Server.PlantManagerCycle> entities)
		{
			foreach (var entity in entities)
			{
				UpdateLastModifiedTime(entity);
			}
			
			// The watermark is raised before the merge, so the next request's modified-since value
			// already includes this batch.
			return _serverRoot.UpdatePlantManagerCycles(entities);
		}

		void UpdateLastModifiedTime(valtaZo.Sylar.Modules.PAMS.Server.PlantManagerCycle entity)
		{
			// Only a last-modified time later than the current watermark can raise it.
			// DateTime.MinValue stands in when there is no watermark yet.
			if (entity.UtcLastModified > (_lastModified ?? DateTime.MinValue))
			{
				// The start falls back to the off date and then to DateTime.MaxValue. A cycle with
				// neither gives a very large gap and is disregarded unless MaxNegativeLatency is
				// larger still.
				DateTime start = entity.UtcStart ?? entity.UtcOffDate ?? DateTime.MaxValue;
				// For example, with a MaxNegativeLatency of 5 minutes, a cycle starting 10 minutes
				// after its last-modified time only logs a warning. One starting 2 minutes after
				// moves the watermark.
				if (start - entity.UtcLastModified > Settings.Default.MaxNegativeLatency)
				{
					string warning = "Disregarding last modified time due to futuristic start and/or off date";
					var context = "UtcStart: " + entity.UtcStart + ", UtcOffDate: " + entity.UtcOffDate + ", UtcLastModified: " + entity.UtcLastModified;
					Trace.TraceWarning(warning + ": " + context);
				}
				else
				{
					_lastModified = entity.UtcLastModified;
				}
			}
		}

		protected override bool IsInTimeSpan(valtaZo.Sylar.Modules.PAMS.Server.PlantManagerCycle entity, System.DateTime UtcStartTime, System.DateTime UtcEndTime)
		{
			// This is an overlap test, with an open off date treated as never ending. A cycle from
			// 08:00 to 09:00 is inside an 08:30 to 10:00 window. A null UtcStart makes the lifted
			// comparison false, so that cycle is excluded.
			return entity.UtcStart < UtcEndTime && (entity.UtcOffDate ?? DateTime.MaxValue) > UtcStartTime;
		}

		protected override IEnumerable<valtaZo.Sylar.Modules.PAMS.Server.PlantManagerCycle> GetEntities()
		{
			return _serverRoot.PlantManagerCycles;
		}

		protected override void RemoveEntities(IEnumerable<valtaZo.Sylar.Modules.PAMS.Server.PlantManagerCycle> entities)
		{
			_serverRoot.RemovePlantManagerCycles(entities);
		}
		protected override IList<valtaZo.Sylar.Modules.PAMS.Server.PlantManagerCycle> ClearEntities()
		{
			return _serverRoot.ClearPlantManagerCycles();
		}
	}
}
