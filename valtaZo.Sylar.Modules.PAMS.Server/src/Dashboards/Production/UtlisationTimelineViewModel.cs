/*
 * Timeline view model that adds nothing to DeviceTimelineViewModel beyond passing on the
 * ServerRoot.
 */
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Properties;
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Common;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    public class UtlisationTimelineViewModel : DeviceTimelineViewModel
	{
		public UtlisationTimelineViewModel(ServerRoot serverRoot) : base(serverRoot)
		{		
		}			
	}
}
