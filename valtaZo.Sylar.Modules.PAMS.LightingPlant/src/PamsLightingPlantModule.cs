/*
 * Prism module, loaded after the Server module, that wires lighting-plant support into the
 * application. Initialize merges the module's resources, registers the settings view, the
 * controller and the communication service with Unity, and attaches the table, heading and
 * context-menu views to their regions. Views are resolved lazily when their regions are shown. The
 * controller is resolved and started last, which starts device discovery and polling.
 */
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Prism.Regions;
using System.Windows;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.LightingPlant.Views;
using valtaZo.Sylar.Modules.PAMS.LightingPlant.Resources;
using valtaZo.Sylar.Modules.PAMS.Server;

namespace valtaZo.Sylar.Modules.PAMS.LightingPlant
{
    [Module(ModuleName = "valtaZo.Sylar.Modules.PAMS.PamsLightingPlantModule")]
    [ModuleDependency("valtaZo.Sylar.Modules.PAMS.Server")]
    public class PamsLightingPlantModule : IModule
    {
        private readonly IUnityContainer _container;
        private readonly IRegionManager _regionManager;
        private readonly IStatusService _statusService;

        public PamsLightingPlantModule(IUnityContainer container,
            IRegionManager regionManager, IStatusService statusService)
        {
            _container = container;
            _regionManager = regionManager;
            _statusService = statusService;
        }

        protected void RegisterViewsAndServices()
        {
            _container.RegisterType<IPamsLightingPlantSettingsView, PamsLightingPlantSettingsView>();
            // Container-controlled lifetime makes the controller a single instance, so every
            // Resolve returns the one holding the device subscriptions.
            _container.RegisterType<PamsLightingPlantController>(new ContainerControlledLifetimeManager());
            // Registered without a lifetime manager, so each Resolve in the controller gives each
            // plant its own service instance.
            _container.RegisterType<IPamsLightingPlantCommunicationService, PamsLightingPlantCommunicationService>();
        }

        public void Initialize()
        {
            // Merged before any view is resolved, so the views' resource lookups can find this
            // dictionary.
            Application.Current.Resources.MergedDictionaries.Add(new PamsLightingPlantResourceDictionary());

            RegisterViewsAndServices();

            _regionManager.RegisterViewWithRegion(ModuleRegionNames.Diagnostics, () => _container.Resolve<PamsLightingPlantTableView>());
            _regionManager.RegisterViewWithRegion(RegionNames.UnitHeadingRegion, () => _container.Resolve<LightingPlantUnitHeadingView>());
            _regionManager.RegisterViewWithRegion(RegionNames.UnitMapHeadingRegion, () => _container.Resolve<LightingPlantUnitHeadingView>());
            _regionManager.RegisterViewWithRegion(RegionNames.UnitContextMenuRegion, () => _container.Resolve<LightingPlantUnitContextMenuView>());


            // Must follow the registrations above; starting adds plants, and their timers begin
            // polling immediately.
            _container.Resolve<PamsLightingPlantController>().Start();
        }
    }
}
