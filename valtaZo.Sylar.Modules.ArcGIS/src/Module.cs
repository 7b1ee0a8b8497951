/*
 * Adds the map features to a Prism application built on a Unity container. Initialize first runs
 * the settings upgrade when the stored flag asks for it. It then registers the map service as a
 * container singleton, hooks a close handler into the shared close command, and attaches four
 * views to named regions. Each view is resolved from the container only when its region asks for
 * content, which is after the service registration. On close the upgrade flag is cleared and
 * settings are saved, and a failed save is only traced.
 */
using System;
using System.Diagnostics;
using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;
using valtaZo.Sylar.Modules.ArcGIS.Properties;
using valtaZo.Sylar.Modules.ArcGIS.Views;
using valtaZo.Sylar.Modules.ArcGIS.Views.SdkAttribution;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.ArcGIS
{
    [Module(ModuleName = "valtaZo.Sylar.Modules.ArcGIS")]
    public sealed class Module : IModule
    {
        private readonly IUnityContainer _container;
        private readonly IRegionManager _regionManager;

        public Module(IUnityContainer container, IRegionManager regionManager)
        {
            _container = container;
            _regionManager = regionManager;
        }

        public void Initialize()
        {
            // The flag is cleared only in Close and stored by the save that follows.
            if (Settings.Default.UpgradeRequired)
            {
                UpgradeSettings();
            }

            RegisterViewsAndServices();
            // Close runs whenever the shared close command executes.
            CloseCommand.RegisterCommand(new Microsoft.Practices.Prism.Commands.DelegateCommand(Close));

            // The factory delays resolving each view until its region needs it, rather than
            // building it during Initialize.
            _regionManager.RegisterViewWithRegion(RegionNames.BaseMapRegion, () => _container.Resolve<BaseMapView>());
            _regionManager.RegisterViewWithRegion(RegionNames.SettingsRegion, () => _container.Resolve<SiteSettingsView>());
            _regionManager.RegisterViewWithRegion(RegionNames.CreditRegion, () => _container.Resolve<SdkAttribution>());
            _regionManager.RegisterViewWithRegion(RegionNames.DiagnosticsRegion, () => _container.Resolve<DiagnosticsView>());
        }

        private static void UpgradeSettings()
        {
            Settings.Default.Upgrade();
        }

        private void Close()
        {
            Settings.Default.UpgradeRequired = false;
            try
            {
                // The catch keeps a failing save from breaking shutdown and only traces the error.
                Settings.Default.Save();
            }
            catch (Exception e)
            {
                Trace.TraceError("Failed to save settings: {0}", e);
            }
        }

        private void RegisterViewsAndServices()
        {
            // ContainerControlledLifetimeManager makes each Resolve of MapService return one
            // shared instance that the container owns.
            _container.RegisterType<MapService>(new ContainerControlledLifetimeManager());
        }
    }
}
