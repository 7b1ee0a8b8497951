/*
 * Polls the PAMS data service for events, turns each returned PamsEvent into an Event using the
 * server's master data, and keeps the server root's event collection and a local cache in step.
 * The base class drives the poll cycle, and this class supplies the request, the translation, the
 * storage hooks and the poll intervals. The state shared across calls is _lastModified, the newest
 * accepted modification time. It is cleared when the cache is loaded, advanced as entities are
 * updated, and then used to ask only for changes since that time. The cache is saved only once a
 * modification time has been accepted since the last load.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using valtaZo.Sylar.Modules.PAMS.Server.Properties;
using Root = valtaZo.Sylar.Infrastructure.Root;
using PamsEvent = valtaZo.PAMS.DataAccess.PamsEvent;

namespace valtaZo.Sylar.Modules.PAMS.Server {
	public sealed class EventsPollController : TimeDataPollControllerBase2<PamsEvent, Event> {
		public EventsPollController(IEventAggregator eventAggregator, IStatusService statusService, ITimeSpanService timeSpanService, IPamsDataCache cacheService, ISchedulerService scheduler, IEventBasedAsynchronousDataService dataService, Root root, ServerRoot serverRoot)
			: base(statusService, timeSpanService, eventAggregator, scheduler, dataService, root, serverRoot, serverRoot.EventsReferenceCounter) {
			_cacheService = cacheService;
			_root = root;
			_serverRoot = serverRoot;
		}

		public override TimeSpan PollInterval {
			get { return Settings.Default.EventPollInterval; }
		}

		public override TimeSpan ErrorPollInterval {
			get { return TimeSpan.FromSeconds(60); }
		}

		protected override void RegisterGetListCompletedEvent(IEventBasedAsynchronousDataService dataService, GetListCompletedEventHandler<PamsEvent> eventHandler) {
			dataService.GetEventsCompleted += eventHandler;
		}

		protected override bool LoadCache(ICollection<Event> entities, out string sourceIdentificationString, out DateTime queryUtcStartTime) {
			// Clearing it makes the next request fall back to a time-based query instead of asking
			// for changes since a modification time.
			_lastModified = null;
			return _cacheService.TryLoad(entities, _serverRoot.MasterData, out sourceIdentificationString, out queryUtcStartTime);
		}

		protected override void SaveCache(string sourceIdentificationString, DateTime utcQueryStartTime) {
			if (_lastModified != null) {
				_cacheService.Save(_serverRoot.Events, sourceIdentificationString, utcQueryStartTime);
			}
		}

		#region Communication

		protected override void SendAsyncRequest(IEventBasedAsynchronousDataService dataService, bool isFirstQuery,
			DateTime? startTime, DateTime? endTime, Status status, object userState) {
			status.Message = "Updating events from PAMS server";
			status.AdditionalInfo = "Modified=" + _lastModified;
			// In Past mode the first request passes startTime with no end time, and later requests
			// pass only _lastModified.
			if (_root.TimeMode == TimeMode.Past) {
				if (_lastModified == null) {
					dataService.GetEventsAsync(_serverRoot.SessionToken, null, startTime, null, _lastModified, userState);
				} else {
					dataService.GetEventsAsync(_serverRoot.SessionToken, null, null, null, _lastModified, userState);
				}
			} else if (isFirstQuery || _lastModified == null) {
				dataService.GetEventsAsync(_serverRoot.SessionToken, null, startTime, endTime, null, userState);
			} else {
				dataService.GetEventsAsync(_serverRoot.SessionToken, null, null, null, _lastModified, userState);
			}
		}

		protected override Event ToEntity(PamsEvent dto) {
			return EventTranslator.ToEntity(dto, _serverRoot.MasterData);
		}

		protected override IList<Event> UpdateEntities(IEnumerable<Event> entities) {
			foreach (var entity in entities) {
				UpdateLastModifiedTime(entity);
			}
			return _serverRoot.UpdateEvents(entities);
		}

		private void UpdateLastModifiedTime(Event entity) {
			// Disregard last modified time if start time is later
			if (entity.UtcLastModified > (_lastModified ?? DateTime.MinValue)) {
				// Compares the gap from modification to start (or end when there is no start)
				// against the latency limit. With a 5-minute limit, an event modified at 10:00 and
				// starting at 10:10 gives a 10-minute gap and is rejected. With neither start nor
				// end, DateTime.MaxValue gives a huge gap.
				if (((entity.UtcStart ?? entity.UtcEnd ?? DateTime.MaxValue) - entity.UtcLastModified) <= Settings.Default.MaxNegativeLatency) {
					_lastModified = entity.UtcLastModified;
				} else {
					// Futuristic from now
					var message = "Disregarding last modified time due to futuristic start and/or end date";
					var item = "UtcStart: " + entity.UtcStart + ", UtcEnd: " + entity.UtcEnd + ", UtcLastModified: " + entity.UtcLastModified;
					Trace.TraceWarning(message + ": " + item);
				}
			}
		}

		protected override bool IsInTimeSpan(Event entity, DateTime startTime, DateTime endTime) {
			// Half-open range on UtcStart, so an event starting exactly at endTime is outside it.
			// A null UtcStart makes both comparisons false.
			return entity.UtcStart >= startTime && entity.UtcStart < endTime;
		}

		#endregion

		#region Database

		protected override IEnumerable<Event> GetEntities() {
			return _serverRoot.Events;
		}

		protected override void RemoveEntities(IEnumerable<Event> entities) {
			_serverRoot.RemoveEvents(entities);
		}

		protected override IList<Event> ClearEntities() {
			// Copied before clearing so the caller still receives the removed events.
			var removedEvents = _serverRoot.Events.ToList();
			_serverRoot.ClearEvents();
			return removedEvents;
		}

		#endregion

		#region Fields

		private readonly IPamsDataCache _cacheService;
		private readonly Root _root;
		private readonly ServerRoot _serverRoot;
		/// <summary>
		/// Newest accepted UtcLastModified. While it is null, no change-since query is sent.
		/// </summary>
		private DateTime? _lastModified;

		#endregion
	}
}
