/*
 * Drives the defect tickers from the server root's live defect reports. ViewLoaded hands the live
 * collection to SetTicker and subscribes to ActiveDefectReportsChanged, and ViewUnloaded
 * unsubscribes. Update events put each changed report into every ticker's ActiveEntities, Remove
 * events take it out, and any other action is ignored.
 */
using System.Linq;
using valtaZo.Sylar.Modules.PAMS.Server;
using valtaZo.Sylar.Modules.PAMS.Server.Dashboards;

namespace valtaZo.Sylar.Modules.PAMS.DefectReporting.Dashboard
{
	public class DefectTickerViewModel : TickerViewModelBase<DefectReport>
	{
		public DefectTickerViewModel(ServerRoot serverRoot) : base(serverRoot)
		{
		}

		//--------------------------------------------------------------------------

		public void ViewLoaded()
		{
			SetTicker(_serverRoot.LiveDefectReports);
			_serverRoot.ActiveDefectReportsChanged += serverRoot_ActiveDefectReportsChanged;
		}

		//--------------------------------------------------------------------------

		public void ViewUnloaded()
		{
			_serverRoot.ActiveDefectReportsChanged -= serverRoot_ActiveDefectReportsChanged;
		}

		//--------------------------------------------------------------------------

		private void serverRoot_ActiveDefectReportsChanged(object sender, EntitiesChangedEventArgs<DefectReport> e)
		{
			// An Update also acts as an add: a report missing from a ticker is appended, and one
			// already present is not duplicated.
			if (e.Action == EntitiesChangedAction.Update)
			{
				foreach (var report in e.ChangedItems.Cast<EntityBase>())
				{
					foreach (TickerViewModel tickerVm in Tickers)
					{
						if (!tickerVm.ActiveEntities.Contains(report))
							tickerVm.ActiveEntities.Add(report);
					}
				}
			}

			if (e.Action == EntitiesChangedAction.Remove)
			{
				foreach (var report in e.ChangedItems.Cast<EntityBase>())
				{
					foreach (TickerViewModel tickerVm in Tickers)
					{
						if (tickerVm.ActiveEntities.Contains(report))
							tickerVm.ActiveEntities.Remove(report);
					}
				}
			}
		}
	}
}
