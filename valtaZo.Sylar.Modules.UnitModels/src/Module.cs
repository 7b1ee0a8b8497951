/*
 * Initialize registers one shared ResourceLoader with the Unity container, merges the module's
 * resource dictionary into the application resources, and attaches view factories to three named
 * regions. Resource loading is then queued on the UI dispatcher at background priority, so it runs
 * after higher-priority startup work. If loading throws, the exception is only traced and the
 * application keeps running.
 */
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.UnitModels.Properties;
using valtaZo.Sylar.Modules.UnitModels.Resources;
using valtaZo.Sylar.Modules.UnitModels.Views;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Prism.Regions;

namespace valtaZo.Sylar.Modules.UnitModels
{
    [Module(ModuleName = "valtaZo.Sylar.Modules.UnitModels")]
    public class Module : IModule
    {
        private readonly IUnityContainer _container;
        private readonly IRegionManager _regionManager;

        public Module(IUnityContainer container, IRegionManager regionManager)
        {
            _container = container;
            _regionManager = regionManager;
        }

        protected void RegisterViewsAndServices()
        {
            // ContainerControlledLifetimeManager makes the container return one instance, so the
            // loader resolved later in the dispatcher callback is the same one other consumers
            // get.
            _container.RegisterType<ResourceLoader>(new ContainerControlledLifetimeManager());
        }

        public void Initialize()
        {
            RegisterViewsAndServices();

            Application.Current.Resources.MergedDictionaries.Add(new UnitModelsResourceDictionary());

            // Prism calls these factory lambdas when the regions request their views, not at this
            // point.
            _regionManager.RegisterViewWithRegion(RegionNames.UnitIconRegion, () => _container.Resolve<UnitIconView>());
            _regionManager.RegisterViewWithRegion(RegionNames.UnitMapIconRegion, () => _container.Resolve<UnitIconView>());
            _regionManager.RegisterViewWithRegion(RegionNames.UnitMapModelRegion, () => _container.Resolve<UnitMapModelView>());

            Application.Current.Dispatcher.BeginInvoke((ThreadStart)delegate
            {
                try
                {
                    _container.Resolve<ResourceLoader>().LoadResources();
                }
                catch (System.Exception ex)
                {
                    System.Diagnostics.Trace.TraceError("Unit model resources failed to load: {0}", ex);
                }
            }, DispatcherPriority.Background);
        }
    }
}
