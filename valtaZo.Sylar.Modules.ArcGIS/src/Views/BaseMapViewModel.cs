/*
 * Model of the base map view: the ArcGIS settings of the active site (site file "ArcGISController"),
 * reloaded when the active site or that file changes. Errors and the main map's Esri view go to
 * MapService (diagnostics), not to this model, since any change of this model rebuilds the map.
 */
using System;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using MapView = Esri.ArcGISRuntime.UI.Controls.MapView;

namespace valtaZo.Sylar.Modules.ArcGIS.Views
{
    public class BaseMapViewModel : NotificationObject
    {
        private readonly ISitesService _sitesService;
        private readonly IEventAggregator _eventAggregator;
        private readonly MapService _mapService;
        private SiteSettings _siteSettings;

        public BaseMapViewModel(ISitesService sitesService, IEventAggregator eventAggregator, MapService mapService)
        {
            _sitesService = sitesService;
            _eventAggregator = eventAggregator;
            _mapService = mapService;
        }

        public SiteSettings SiteSettings
        {
            get { return _siteSettings; }
            private set
            {
                // This is a reference comparison, so a reload that yields a different instance
                // raises the change even when its values are equal.
                if (value != _siteSettings)
                {
                    _siteSettings = value;
                    RaisePropertyChanged("SiteSettings");
                }
            }
        }

        /// <summary>
        /// Subscribing before the load means a change that arrives right after the load still
        /// triggers a reload. Each call must be paired with ViewUnloaded, or the static
        /// Root.Instance and the sites service keep referencing this model and keep reloading it.
        /// </summary>
        public void ViewLoaded()
        {
            Root.Instance.ActiveSiteChanged += Root_ActiveSiteChanged;
            _sitesService.FileChanged += SitesService_FileChanged;
            LoadSiteSettings();
        }

        public void ViewUnloaded()
        {
            Root.Instance.ActiveSiteChanged -= Root_ActiveSiteChanged;
            _sitesService.FileChanged -= SitesService_FileChanged;
        }

        /// <summary>
        /// Only the main map's view is published, and views of any other map are dropped.
        /// </summary>
        public void PublishMapView(Map map, MapView mapView)
        {
            if (map == Root.Instance.MainMap)
                _mapService.MainMapView = mapView;
        }

        /// <summary>
        /// This uses the same filter as PublishMapView: only the main map's errors reach
        /// MapService, where each one replaces the previous message.
        /// </summary>
        public void PublichErrorMessage(Map map, string message)
        {
            if (map == Root.Instance.MainMap)
                _mapService.LastErrorMessage = message;
        }

        /// <summary>
        /// Publishes through the event aggregator with this model as the sender, unlike map errors,
        /// which go to MapService.
        /// </summary>
        public void EmitAnomaly(string message, string source, IssueLevel level, string details)
        {
            _eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this, message, source, level, details));
        }

        private void Root_ActiveSiteChanged(object sender, EventArgs e)
        {
            LoadSiteSettings();
        }

        private void SitesService_FileChanged(object sender, FileChangedEventArgs e)
        {
            var site = Root.Instance.ActiveSite;
            // Reloads only for the settings file of the active site. Changes to other files or
            // other sites are ignored, and so is any change while there is no active site.
            if (site != null && e.SiteName == site.Name && e.FileName == SiteSettingsViewModel.SettingsFileName)
                LoadSiteSettings();
        }

        private void LoadSiteSettings()
        {
            var site = Root.Instance.ActiveSite;
            // With no active site the settings become null rather than an empty object.
            SiteSettings = site != null ? _sitesService.LoadOrNew<SiteSettings>(site.Name, SiteSettingsViewModel.SettingsFileName) : null;
        }
    }
}
