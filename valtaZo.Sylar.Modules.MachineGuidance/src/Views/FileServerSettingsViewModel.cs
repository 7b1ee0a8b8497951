/*
 * Edits one site's machine guidance file server settings and saves them through the sites service
 * under a fixed id. On the first load the settings are loaded, or created new, for the site, and
 * their property changes are watched. Ok saves only if some property changed since loading. An
 * authorization failure is shown in a message box instead of being thrown. Cancel does nothing, so
 * edits stay in the loaded object.
 */
using System;
using System.ComponentModel;
using System.Windows;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.MachineGuidance.Views
{
    /// <summary>
    /// Site settings tab for the machine guidance file server address, saved per site as "FileServerController".
    /// </summary>
    internal class FileServerSettingsViewModel : SiteSettingsViewModelBase
    {
        /// <summary>
        /// Key under which the sites service stores these settings for each site.
        /// </summary>
        private const string SettingsId = "FileServerController";
        private readonly ISitesService _sitesService;
        private FileServerSiteSettings _settings;
        private bool _valuesChanged;

        public FileServerSettingsViewModel(IFileServerSettingsView view, ISitesService sitesService) : base("Machine Guidance")
        {
            View = view;
            _sitesService = sitesService;
            // The view's DataContext is set at construction, so the view binds to this instance
            // from the start.
            View.Model = this;
        }

        public IFileServerSettingsView View { get; }

        public FileServerSiteSettings Settings
        {
            get { return _settings; }
            private set
            {
                if (value != _settings)
                {
                    _settings = value;
                    RaisePropertyChanged(nameof(Settings));
                }
            }
        }

        public override void ViewLoaded(DependencyObject view)
        {
            base.ViewLoaded(view);
            // Settings load only once, so unsaved edits survive the view being unloaded and loaded
            // again.
            if (Settings == null)
            {
                Settings = _sitesService.LoadOrNew<FileServerSiteSettings>(SiteName, SettingsId);
                Settings.PropertyChanged += Settings_PropertyChanged;
                // Reset after subscribing, so freshly loaded values count as unchanged.
                _valuesChanged = false;
            }
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
            if (Settings != null)
                Settings.PropertyChanged -= Settings_PropertyChanged;
        }

        protected override void ExecuteSettingsOk(object dummy)
        {
            if (!_valuesChanged)
                return;
            try
            {
                _sitesService.Save(SiteName, SettingsId, Settings);
            }
            catch (UnauthorizedAccessException)
            {
                MessageBox.Show("You are not authorized to change file server settings for site '" + SiteName + "'.", "iControl Error");
            }
        }

        protected override void ExecuteSettingsCancel(object dummy)
        {
        }

        private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _valuesChanged = true;
        }
    }
}
