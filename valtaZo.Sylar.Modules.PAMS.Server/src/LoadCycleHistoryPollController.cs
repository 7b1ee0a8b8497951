using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using valtaZo.Sylar.Modules.PAMS.Server.Properties;
using Microsoft.Practices.Prism.Events;
using Entities = valtaZo.Sylar.Modules.PAMS.Server;
using Repository = valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	/// <summary>
	/// Controller that periodically polls the server for truck load cycle history.
	/// </summary>
	public sealed class LoadCycleHistoryPollController : TimeDataPollControllerBase2<Repository.TruckLoadCycle,
		Entities.TruckLoadCycle>
	{
		/// <summary>
		/// The interval rate for this controllers.
		/// </summary>
		public override TimeSpan PollInterval
		{
			get { return Settings.Default.TruckLoadCyclePollInterval; }
		}

		/// <summary>
		/// The error interval rate for this controllers.
		/// </summary>
		public override TimeSpan ErrorPollInterval
		{
			get { return TimeSpan.FromSeconds( 60 ); }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LoadCycleHistoryPollController" /> class.
		/// </summary>
		/// <param name="eventAggregator">An <see cref="IEventAggregator" />.</param>
		/// <param name="statusService">An <see cref="IStatusService" />.</param>
		/// <param name="timeSpanService">An <see cref="ITimeSpanService" /> used by the underlying DataPollControllerBase.</param>
		/// <param name="cacheService">An <see cref="IPamsDataCache" />.</param>
		/// <param name="scheduler">An <see cref="ISchedulerService" />.</param>
		/// <param name="dataService">An <see cref="IEventBasedAsynchronousDataService" />.</param>
		/// <param name="root">The system's <see cref="Root" />.</param>
		/// <param name="serverRoot">The module's <see cref="ServerRoot" />.</param>
		public LoadCycleHistoryPollController( IEventAggregator eventAggregator, IStatusService statusService, ITimeSpanService timeSpanService,
			IPamsDataCache cacheService, ISchedulerService scheduler, IEventBasedAsynchronousDataService dataService, Root root,
			ServerRoot serverRoot )
			: base( statusService, timeSpanService, eventAggregator, scheduler, dataService, root, serverRoot, serverRoot.LoadCycleReferenceCounter )
		{
			_cacheService = cacheService;
			_root = root;
			_serverRoot = serverRoot;
		}

		/// <summary>
		/// Registers event handler for the PAMS data service's GetListCompleted-event.
		/// </summary>
		/// <param name="dataService">The <see cref="IEventBasedAsynchronousDataService" />.</param>
		/// <param name="eventHandler">The <see cref="GetListCompletedEventHandler{Repository.TruckLoadCycle}" />.</param>
		protected override void RegisterGetListCompletedEvent( IEventBasedAsynchronousDataService dataService,
			GetListCompletedEventHandler<Repository.TruckLoadCycle> eventHandler )
		{
			dataService.GetTruckLoadCycleHistoryCompleted += eventHandler;
		}

		/// <summary>
		/// Loads data from cache.
		/// </summary>
		/// <param name="entities">A collection for storing loaded entities.</param>
		/// <param name="sourceIdentificationString">A unique string identifying the query source.</param>
		/// <param name="queryUtcStartTime">UTC time when the query was sent.</param>
		/// <returns><value>true</value> if data was sucessfully loaded from cache; otherwise <value>false</value>.</returns>
		protected override bool LoadCache( ICollection<Entities.TruckLoadCycle> entities, out string sourceIdentificationString,
			out DateTime queryUtcStartTime )
		{
			_lastModified = null;

			return _cacheService.TryLoad( entities, _serverRoot.MasterData, out sourceIdentificationString, out queryUtcStartTime );
		}

		/// <summary>
		/// Saves data to cache.
		/// </summary>
		/// <param name="sourceIdentificationString">A unique string identifying the query source.</param>
		/// <param name="utcQueryStartTime">UTC time when the query was sent.</param>
		protected override void SaveCache( string sourceIdentificationString, DateTime utcQueryStartTime )
		{
			if ( _lastModified != null )
			{
				_cacheService.Save( _serverRoot.TruckLoadCycles, sourceIdentificationString, utcQueryStartTime );
			}
		}

		/// <summary>
		/// Sends a query to the PAMS data server.
		/// </summary>
		/// <param name="dataService">The <see cref="IEventBasedAsynchronousDataService" />.</param>
		/// <param name="isFirstQuery">
		/// Set to <value>true</value> if this is the first query ever sent by this controller;
		/// otherwise <value>false</value>.
		/// </param>
		/// <param name="startTime">Start of time interval.</param>
		/// <param name="endTime">End of time interval or <value>null</value> if the end time is not relevant.</param>
		/// <param name="status">The <see cref="Status" /> associated with this request.</param>
		/// <param name="userState">An arbitrary value set by the caller.</param>
		protected override void SendAsyncRequest( IEventBasedAsynchronousDataService dataService, bool isFirstQuery, DateTime? startTime,
			DateTime? endTime, Status status, object userState )
		{
			status.Message = "Updating load cycles from PAMS server";
			status.AdditionalInfo = string.Format( "Modified={0}", _lastModified );

			SessionToken sessionToken = _serverRoot.SessionToken;

			if ( _root.TimeMode == TimeMode.Present )
			{
				if ( _lastModified == null )
				{
					dataService.GetTruckLoadCycleHistoryAsync( sessionToken, null, startTime, null, null, userState );
				}
				else
				{
					dataService.GetTruckLoadCycleHistoryAsync( sessionToken, null, null, null, _lastModified, userState );
				}
			}
			else
			{
				if ( isFirstQuery || _lastModified == null )
				{
					dataService.GetTruckLoadCycleHistoryAsync( sessionToken, null, startTime, endTime, null, userState );
				}
				else
				{
					dataService.GetTruckLoadCycleHistoryAsync( sessionToken, null, null, null, _lastModified, userState );
				}
			}
		}

		/// <summary>
		/// Revert the specified Data Transfer Object entitity to an internal entity.
		/// </summary>
		/// <remarks>
		/// This method builds links to the module's <see cref="ServerRoot" /> on references.
		/// </remarks>
		/// <param name="dto">The entity to translate.</param>
		/// <returns>The reverted entity.</returns>
		protected override Entities.TruckLoadCycle ToEntity( Repository.TruckLoadCycle dto )
		{
			return dto.ToEntity( _serverRoot.MasterData );
		}

		/// <summary>
		/// Updates entities in the <see cref="ServerRoot" /> with the specified entities.
		/// </summary>
		/// <param name="entities">The entities to replace the current entities with.</param>
		/// <returns>A list of added or updated entities.</returns>
		protected override IList<Entities.TruckLoadCycle> UpdateEntities( IEnumerable<Entities.TruckLoadCycle> entities )
		{
			var updatedEntities = new List<Entities.TruckLoadCycle>( entities.Count() );

			foreach ( Entities.TruckLoadCycle entity in entities )
			{
				UpdateLastModifiedTime( entity );
			}

			return _serverRoot.UpdateTruckLoadCycles( entities );
		}

		/// <summary>
		/// Updates this controller's last modified time according to the specified truck load cycle.
		/// </summary>
		/// <param name="entity">A load cycle.</param>
		private void UpdateLastModifiedTime( Entities.TruckLoadCycle entity )
		{
			if ( entity.UtcLastModified > _lastModified.GetValueOrDefault() )
			{
				if ( entity.UtcLoad.GetValueOrDefault( DateTime.MaxValue ) - entity.UtcLastModified > Settings.Default.MaxNegativeLatency )
				{
					const string reason1 = "Disregarding last modified time due to futuristic load date";
					string reason2 = string.Format( "UtcLoad: {0}, UtcLastModified: {1}, Id={2}", entity.UtcLoad, entity.UtcLastModified,
						entity.Id );
					Trace.TraceWarning( reason1 + ": " + reason2 );
				}
				else
				{
					_lastModified = entity.UtcLastModified;
				}
			}
		}

		/// <summary>
		/// Returns a value indicating whether the specified entity is within the specified time span.
		/// </summary>
		/// <param name="entity">An entity.</param>
		/// <param name="startTime">Start of time interval.</param>
		/// <param name="endTime">End of time interval.</param>
		/// <returns><value>true</value> if the specified entity is within the specified time span; otherwise <value>false</value>.</returns>
		protected override bool IsInTimeSpan( Entities.TruckLoadCycle entity, DateTime startTime, DateTime endTime )
		{
			return entity.UtcLoad >= startTime && entity.UtcLoad < endTime;
		}

		/// <summary>
		/// Returns all entities in the <see cref="ServerRoot" />.
		/// </summary>
		/// <returns>All entities.</returns>
		protected override IEnumerable<Entities.TruckLoadCycle> GetEntities()
		{
			return _serverRoot.TruckLoadCycles;
		}

		/// <summary>
		/// Removes the specified entities from the <see cref="ServerRoot" />.
		/// </summary>
		/// <param name="entities">The entities to be removed.</param>
		protected override void RemoveEntities( IEnumerable<Entities.TruckLoadCycle> entities )
		{
			_serverRoot.RemoveTruckLoadCycles( entities );
		}

		/// <summary>
		/// Clears all entities from the <see cref="ServerRoot" />.
		/// </summary>
		/// <returns>All previously existing entities.</returns>
		protected override IList<Entities.TruckLoadCycle> ClearEntities()
		{
			var removedEntities = new List<Entities.TruckLoadCycle>( _serverRoot.TruckLoadCycles );

			_serverRoot.ClearTruckLoadCycles();

			return removedEntities;
		}

		private readonly IPamsDataCache _cacheService;
		private readonly Root _root;
		private readonly ServerRoot _serverRoot;
		private DateTime? _lastModified;
	}
}
