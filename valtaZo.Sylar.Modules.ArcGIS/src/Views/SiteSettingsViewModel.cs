/*
 * Edits the ArcGIS base map settings of one site (site file "ArcGISController"), in the manner of
 * the other site settings tabs: loaded once when the view loads, saved on OK, reloaded on Cancel.
 */
using System;
using System.Windows;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Commands;

namespace valtaZo.Sylar.Modules.ArcGIS.Views
{
    public class SiteSettingsViewModel : SiteSettingsViewModelBase
    {
        /// <summary>
        /// BaseMapViewModel also uses this name, both to load the same file and to match
        /// FileChanged events, so both classes depend on this single value.
        /// </summary>
        public const string SettingsFileName = "ArcGISController";

        private readonly ISitesService _sitesService;
        private SiteSettings _settings;
        private LayerSettings _selectedLayer;

        public SiteSettingsViewModel(ISitesService sitesService)
            : base("Base Map")
        {
            _sitesService = sitesService;
            AddLayerCommand = new DelegateCommand(ExecuteAddLayer);
            // Delete is enabled only while a layer is selected, and the SelectedLayer setter
            // re-evaluates it.
            DeleteLayerCommand = new DelegateCommand(ExecuteDeleteLayer, () => _selectedLayer != null);
        }

        /// <summary>
        /// Every defined value of each enum, computed once and shared by all instances.
        /// </summary>
        public static LayerType[] LayerTypes { get; } = (LayerType[])Enum.GetValues(typeof(LayerType));
        public static AuthenticationMethod[] AuthenticationMethods { get; } = (AuthenticationMethod[])Enum.GetValues(typeof(AuthenticationMethod));

        public DelegateCommand AddLayerCommand { get; }
        public DelegateCommand DeleteLayerCommand { get; }

        public SiteSettings Settings
        {
            get { return _settings; }
            private set
            {
                if (value != _settings)
                {
                    _settings = value;
                    RaisePropertyChanged("Settings");
                }
            }
        }

        public LayerSettings SelectedLayer
        {
            get { return _selectedLayer; }
            set
            {
                if (value != _selectedLayer)
                {
                    _selectedLayer = value;
                    DeleteLayerCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged("SelectedLayer");
                }
            }
        }

        public override void ViewLoaded(DependencyObject view)
        {
            base.ViewLoaded(view);
            // Settings load only the first time, so showing the view again keeps unsaved edits
            // until OK or Cancel.
            if (Settings == null)
            {
                Settings = _sitesService.LoadOrNew<SiteSettings>(SiteName, SettingsFileName);
            }
        }

        protected override void ExecuteSettingsOk(object dummy)
        {
            // Saves only when the view has been loaded, because Settings is null before that. Only
            // UnauthorizedAccessException is caught; in that case the edits stay in memory
            // unsaved. Any other exception propagates.
            if (IsViewLoaded)
            {
                try
                {
                    _sitesService.Save(SiteName, SettingsFileName, Settings);
                }
                catch (UnauthorizedAccessException)
                {
                    MessageBox.Show("You are not authorized to change base map settings for site '" + SiteName + "'.", "iControl Error");
                }
            }
        }

        protected override void ExecuteSettingsCancel(object dummy)
        {
            // The selection is cleared first so that it never points into the discarded settings
            // and Delete turns off. Reloading from the file undoes the edits. With no view loaded,
            // Settings becomes null, so the next ViewLoaded reads the file again.
            SelectedLayer = null;
            Settings = IsViewLoaded ? _sitesService.LoadOrNew<SiteSettings>(SiteName, SettingsFileName) : null;
        }

        private void ExecuteAddLayer()
        {
            // Requires Settings to be loaded. The new layer is selected at once so it can be
            // edited or deleted right away.
            var layer = new LayerSettings();
            Settings.Layers.Add(layer);
            SelectedLayer = layer;
        }

        private void ExecuteDeleteLayer()
        {
            // Relies on the CanExecute of DeleteLayerCommand to guarantee that a layer is
            // selected.
            Settings.Layers.Remove(_selectedLayer);
            SelectedLayer = null;
        }
    }
}
