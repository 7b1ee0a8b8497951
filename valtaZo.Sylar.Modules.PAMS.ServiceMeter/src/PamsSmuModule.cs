/*
 * Prism module that loads after the PAMS Server module. On initialization it merges this module's
 * resources into the application and registers two views: the service meter heading in the device
 * heading region and the set-meter item in the unit context menu region. Unity resolves both views
 * when the regions request them, which also injects their view models.
 */
namespace valtaZo.Sylar.Modules.PAMS.ServiceMeter {
    using System;
    using System.Windows;

    using valtaZo.PAMS.DataAccess;
    using valtaZo.Sylar.Common;
    using valtaZo.Sylar.Infrastructure;
    using valtaZo.Sylar.Modules.PAMS.Server;
    using valtaZo.Sylar.Modules.PAMS.ServiceMeter.Resources;
    using valtaZo.Sylar.Modules.PAMS.ServiceMeter.Views;

    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Modularity;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Practices.Unity;

    using Convert = System.Convert;

    [Module(ModuleName = "valtaZo.Sylar.Modules.PAMS.ServiceMeter")]
    [ModuleDependency("valtaZo.Sylar.Modules.PAMS.Server")]
    public class PamsSmuModule : IModule {
        #region Fields

        private readonly IUnityContainer _container;
        private readonly IRegionManager _regionManager;

        #endregion

        #region  Constructors and Destructors

        public PamsSmuModule(IUnityContainer container, IRegionManager regionManager) {
            _container = container;
            _regionManager = regionManager;
        }

        #endregion

        #region Properties

        // ReSharper disable once InconsistentNaming
        protected void RegisterViewsAndServices() { }

        #endregion

        #region IModule Members

        public void Initialize() {
            // Resources are merged before any view is registered, so the views' XAML can find
            // them. Constructing the dictionary also starts its display time view model.
            Application.Current.Resources.MergedDictionaries.Add(new PamsServiceMeterResourceDictionary());
            RegisterViewsAndServices();

            // The lambda defers resolution to Unity, which fills the view's Model property marked
            // with Dependency.
            _regionManager.RegisterViewWithRegion(
                ModuleRegionNames.DeviceHeadingRegion,
                () => _container.Resolve<PamsServiceMeterUnitHeadingView>()
            );
            _regionManager.RegisterViewWithRegion(
                RegionNames.UnitContextMenuRegion,
                () => _container.Resolve<SetServiceMeterUnitContextMenuItem>()
            );
        }

        #endregion
    }
}
