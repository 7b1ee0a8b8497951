/*
 * Settings page for a site's PAMS server connection. On first load it fetches the site's settings
 * object through ISitesService and listens to its PropertyChanged to learn whether anything was
 * edited. OK saves through the same service, and only when something changed. Choosing a protocol
 * whose scheme matches an entry in Protocols also resets the port to that protocol's default.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.ViewModel;


namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    class PamsServerSettingsViewModel : SiteSettingsViewModelBase
    {
        #region Constructors
        public PamsServerSettingsViewModel(IPamsServerSettingsView view, ISitesService sitesService) : base("Mine4D Server")
        {
            View = view;
            _sitesService = sitesService;
            // The view gets this instance as its model, so its bindings point here from
            // construction on.
            View.Model = this;
        }
        #endregion


        #region Fields
        readonly ISitesService _sitesService;
        PamsServerSiteSettings _settings;
        /// <summary>
        /// Choices for the protocol; Scheme is compared with the settings' Protocol value to find
        /// the default port.
        /// </summary>
        readonly Protocol[] _protocols =
        {
            new Protocol {DisplayName = "HTTP", Scheme = "http", DefaultPort = 204},
            new Protocol {DisplayName = "HTTPS", Scheme = "https", DefaultPort = 443}
        };
        /// <summary>
        /// Set to true by any property change on the settings; ExecuteSettingsOk saves only while
        /// it is true.
        /// </summary>
        bool _valuesChanged;
        #endregion


        #region Methods
        public override void ViewLoaded(DependencyObject view)
        {
            base.ViewLoaded(view);

            // The settings are fetched only once, so later loads reuse the same object and any
            // unsaved edits.
            if (Settings == null)
            {
                Settings = _sitesService.LoadOrNew<PamsServerSiteSettings>(SiteName, "PamsServerController");
                RegisterEventHandlers();
                _valuesChanged = false;
            }
        }


        public override void ViewUnloaded()
        {
            base.ViewUnloaded();

            if (IsViewLoaded)
            {
                UnregisterEventHandlers();
            }
        }


        protected override void ExecuteSettingsOk(object dummy)
        {
            if (_valuesChanged)
            {
                try
                {
                    _sitesService.Save(SiteName, "PamsServerController", Settings);
                }
                catch (System.UnauthorizedAccessException)
                {
                    // A save refused with UnauthorizedAccessException is reported to the user, and
                    // the edits remain unsaved.
                    MessageBox.Show("You are not authorized to change PAMS server settings for site '" + SiteName + "'.",
                                    "iControl Error");
                }
            }
        }


        protected override void ExecuteSettingsCancel(object dummy)
        {
        }


        private void RegisterEventHandlers()
        {
            Settings.PropertyChanged += NewSettings_PropertyChanged;
        }


        private void UnregisterEventHandlers()
        {
            Settings.PropertyChanged -= NewSettings_PropertyChanged;
        }


        private void NewSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _valuesChanged = true;
            // Only a Protocol change resets the port; for example, switching Protocol to "https"
            // sets Port to 443.
            if (e.PropertyName == "Protocol")
            {
                TrySetDefaultPort();
            }
        }


        private bool TrySetDefaultPort()
        {
            // Takes the first protocol whose Scheme equals the settings' Protocol; if none
            // matches, Port is left unchanged and false is returned.
            Protocol foundProtocol = Protocols.FirstOrDefault(p => (p.Scheme == _settings.Protocol));
            if (foundProtocol != null)
            {
                _settings.Port = foundProtocol.DefaultPort;
                return true;
            }
            return false;
        }
        #endregion


        #region Interface
        public IPamsServerSettingsView View { get; set; }


        public PamsServerSiteSettings Settings
        {
            get { return _settings; }
            private set
            {
                // PropertyChanged is raised only when a different object is assigned.
                if (value != _settings)
                {
                    _settings = value;
                    RaisePropertyChanged("Settings");
                }
            }
        }


        public Protocol[] Protocols => _protocols;
        #endregion
    }


    class Protocol
    {
        public string DisplayName { get; set; }
        public string Scheme { get; set; }
        public int DefaultPort { get; set; }
    }
}
