/*
 * Keeps ServerRoot.Instance.DashboardSettings in step with the settings loaded by the base site
 * controller. Each time the base reports changed settings, its own handling runs first and then
 * the current Settings object is handed to ServerRoot.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Views.Dashboards;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    /// <summary>
    /// Loads the site's dashboard settings (the file the maintenance dashboard saves) into ServerRoot.
    /// </summary>
    internal class DashboardSettingsController : SiteControllerWithSettingsBase<DashboardSettings>
    {
        public DashboardSettingsController(IEventAggregator eventAggregator, ISitesService sitesService)
            : base(eventAggregator, sitesService, "DashboardSettingsController")
        {
        }

        protected override void OnSettingsChanged()
        {
            base.OnSettingsChanged();
            ServerRoot.Instance.DashboardSettings = Settings;
        }
    }
}
