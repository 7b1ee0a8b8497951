/*
 * Polls the PAMS server for active defect reports, through the base poll controller with 15- and
 * 60-second intervals and the server root's live-report reference counter. Each reply replaces the
 * server root's live set: reports that are missing from it are removed, and the rest are updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using valtaZo.PAMS.DataAccess;
using Microsoft.Practices.Unity;

using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	internal sealed class LiveDefectReportsPollController : DataPollControllerBase<valtaZo.PAMS.DataAccess.DefectReport>
	{
		private readonly ServerRoot _serverRoot;

		public LiveDefectReportsPollController(IUnityContainer container, IEventAggregator eventAggregator, IStatusService statusService, ServerRoot serverRoot)
			: base(container, eventAggregator, statusService, serverRoot, TimeSpan.FromSeconds(15), TimeSpan.FromSeconds(60), serverRoot.LiveDefectReportsReferenceCounter)
		{
			_serverRoot = serverRoot;
		}

		protected override void SendAsyncRequest(Status status, object userState)
		{
			status.Message = "Updating active defect reports from PAMS server";
			EventBasedAsynchronousDataService dataService = new EventBasedAsynchronousDataService();
			// A new service is created per request, and its completion goes to the base class's
			// list handler, which is expected to feed AddEntities.
			dataService.GetLiveDefectReportsCompleted += _pamsDataService_GetListCompleted;
			dataService.GetLiveDefectReportsAsync(_serverRoot.SessionToken, userState);
		}

		protected override void AddEntities(IEnumerable<valtaZo.PAMS.DataAccess.DefectReport> entities, Status status)
		{
			// Ids key the reply; a reply with two reports of the same Id makes ToDictionary throw
			// ArgumentException.
			Dictionary<long, DefectReport> activeDefectRepots = entities.Select(dto => Data.DefectReportTranslator.ToEntity(dto, _serverRoot.MasterData)).ToDictionary(dr => dr.Id);

			// Materialised with ToList first, so the live collection isn't enumerated while
			// RemoveActiveDefectReports changes it.
			List<DefectReport> removedEvents = _serverRoot.LiveDefectReports.Where(d => !activeDefectRepots.ContainsKey(d.Id)).ToList();
			_serverRoot.RemoveActiveDefectReports(removedEvents);

			// Stale reports are removed before the update, so the count in the epilog reflects the
			// reply alone.
			_serverRoot.UpdateActiveDefectReports(activeDefectRepots.Values);

			status.Epilog = $"Got {_serverRoot.LiveDefectReports.Count}";
		}

		protected override void ClearEntities()
		{
			_serverRoot.RemoveActiveDefectReports(_serverRoot.LiveDefectReports.ToList());
		}
	}
}
