/*
 * The base controller, created here with the key "PamsServerController", provides the
 * PamsServerSiteSettings; each time they change, the new object is stored on the ServerRoot
 * singleton.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    internal class PamsServerSiteSettingsController : SiteControllerWithSettingsBase<PamsServerSiteSettings>
    {
        public PamsServerSiteSettingsController(IEventAggregator eventAggregator, ISitesService sitesService)
            : base(eventAggregator, sitesService, "PamsServerController")
        {
        }

        protected override void OnSettingsChanged()
        {
            // The base handling runs before the shared reference is replaced.
            base.OnSettingsChanged();
            ServerRoot.Instance.SiteSettings = Settings;
        }
    }
}
