/*
 * Loads the active site's remote access settings through the base site controller and publishes
 * their entries to the shared RemoteAccessRoot.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.RemoteAccess
{
    /// <summary>
    /// Fills RemoteAccessRoot with the entries of the active site's file "RemoteAccessController".
    /// </summary>
    public class RemoteAccessController : SiteControllerWithSettingsBase<RemoteAccessControllerSettings>
    {
        public RemoteAccessController(IEventAggregator eventAggregator, ISitesService sitesService)
            : base(eventAggregator, sitesService, "RemoteAccessController")
        {
        }

        /// <summary>
        /// The base class runs first. Entries is then given the settings' collection itself, by
        /// reference, so the views and the settings share one instance.
        /// </summary>
        protected override void OnSettingsChanged()
        {
            base.OnSettingsChanged();
            RemoteAccessRoot.Instance.Entries = Settings.Entries;
        }
    }
}
