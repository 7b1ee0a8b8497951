/*
 * Sets up the site map module. It calls Settings.Upgrade while UpgradeRequired is set and hooks a
 * settings save to the shell's close command. It registers the layer service, the tile service and
 * the bitmap pyramid presenter, places its views in the map, preferences, tools and diagnostics
 * regions, and starts the file import controller.
 */
using System;
using System.Diagnostics;
using Microsoft.Practices.Prism.Commands; 
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.SiteMap.Views;
using valtaZo.Sylar.SiteMap.Infrastructure;
using valtaZo.Sylar.Modules.SiteMap.Properties;
using valtaZo.Sylar.Modules.SiteMap.BitmapPyramid;
using valtaZo.Sylar.Modules.SiteMap.BitmapPyramid.Views;
using System.Windows.Controls;

namespace valtaZo.Sylar.Modules.SiteMap
{ 
    [Module(ModuleName = "valtaZo.Sylar.Modules.SiteMap")]
    public class Module : IModule
    {
        private readonly IUnityContainer _container;
        private readonly IRegionManager _regionManager;

        #region Constructor

        public Module(IUnityContainer container, IRegionManager regionManager)
        {
            _container = container;
            _regionManager = regionManager;
        }
        #endregion

        #region Private Instance Methods

        private static void UpgradeSettings()
        {
            Settings.Default.Upgrade();
        }

        /// <summary>
        /// UpgradeRequired is cleared before saving, so the next start skips the upgrade. A save
        /// error is logged rather than thrown.
        /// </summary>
        private void Close()
        {
            Settings.Default.UpgradeRequired = false;
            try
            {
                Settings.Default.Save();
            }
            catch (Exception e)
            {
                Trace.TraceError("Failed to save settings: {0}", e);
            }
        }

        protected void RegisterViewsAndServices()
        {
            // One LayerService is shared by the whole module. The tile service is transient, so
            // each bitmap presenter gets its own and can set its own Folder and BoundingBox.
            _container.RegisterType<ILayerService, LayerService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IMapTileService, MapTileService>();
        }

        protected void RegisterLayerPresenters()
        {
            _container.RegisterType<IBitmapLayerView, BitmapLayerView>();
            // The registration name is the same string as BitmapLayerPresenter.LayerDataFormat.
            _container.RegisterType<ILayerPresenter, BitmapLayerPresenter>("bitmap-tile-pyramid");
        }
        #endregion

        #region IModule Members

        public void Initialize()
        {
            if (Settings.Default.UpgradeRequired)
                UpgradeSettings();
            Commands.CloseCommand.RegisterCommand(new DelegateCommand(Close));
            RegisterViewsAndServices();
            RegisterLayerPresenters();

            _regionManager.RegisterViewWithRegion(RegionNames.BaseMapRegion, () => _container.Resolve<SiteMapView>());

            if (!Root.IsLanMode)
                _regionManager.RegisterViewWithRegion(RegionNames.PreferencesRegion, () => _container.Resolve<SiteMapPreferencesView>());

            _regionManager.RegisterViewWithRegion(RegionNames.ToolsMenuRegion, () => _container.Resolve<ShowMapsAdministratorMenuItem>());
            // A new Separator is built on each call. A WPF element can have only one parent, so an
            // instance cannot be reused.
            _regionManager.RegisterViewWithRegion(RegionNames.ToolsMenuRegion, () => new System.Windows.Controls.Separator());
            _regionManager.RegisterViewWithRegion(RegionNames.DiagnosticsRegion, () => _container.Resolve<SiteMapDiagnosticsView>());

            // ImportFilesController is not registered, so Unity builds a new one here. Its Start
            // subscribes with a strong reference, which keeps the controller alive although
            // nothing else holds it.
            _container.Resolve<ImportFilesController>().Start();
        }

        #endregion
    }
}
