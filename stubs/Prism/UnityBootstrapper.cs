// Stand-in for Prism 4's Unity extensions: the bootstrapper that wires container, service locator, regions,
// shell and modules, and TryResolve.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;

namespace Microsoft.Practices.Prism.UnityExtensions
{
    public abstract class UnityBootstrapper
    {
        public IUnityContainer Container { get; protected set; }

        protected IModuleCatalog ModuleCatalog { get; set; }

        protected DependencyObject Shell { get; set; }

        /// <summary>
        /// Unlike Prism's Run, this one has no logger, CreateContainer, ConfigureModuleCatalog,
        /// ConfigureDefaultRegionBehaviors or InitializeShell step.
        /// </summary>
        public void Run()
        {
            ModuleCatalog = CreateModuleCatalog();
            Container = new UnityContainer();
            ConfigureContainer();
            var locator = Container.Resolve<IServiceLocator>();
            ServiceLocator.SetLocatorProvider(() => locator);
            ConfigureRegionAdapterMappings();
            Shell = CreateShell();
            if (Shell != null)
            {
                RegionManager.SetRegionManager(Shell, Container.Resolve<IRegionManager>());
                RegionManager.UpdateRegions();
            }
            InitializeModules();
        }

        protected abstract IModuleCatalog CreateModuleCatalog();

        protected virtual void ConfigureContainer()
        {
            Container.RegisterInstance(ModuleCatalog)
                .RegisterInstance<IEventAggregator>(new EventAggregator())
                .RegisterType<IServiceLocator, UnityServiceLocator>(new ContainerControlledLifetimeManager())
                .RegisterType<RegionAdapterMappings>(new ContainerControlledLifetimeManager())
                .RegisterType<IRegionManager, RegionManager>(new ContainerControlledLifetimeManager())
                .RegisterType<IRegionBehaviorFactory, RegionBehaviorFactory>(new ContainerControlledLifetimeManager());
        }

        protected virtual RegionAdapterMappings ConfigureRegionAdapterMappings()
        {
            var mappings = ServiceLocator.Current.GetInstance<RegionAdapterMappings>();
            if (mappings != null)
            {
                mappings.RegisterMapping(typeof(Selector), ServiceLocator.Current.GetInstance<SelectorRegionAdapter>());
                mappings.RegisterMapping(typeof(ItemsControl), ServiceLocator.Current.GetInstance<ItemsControlRegionAdapter>());
                mappings.RegisterMapping(typeof(ContentControl), ServiceLocator.Current.GetInstance<ContentControlRegionAdapter>());
            }
            return mappings;
        }

        protected abstract DependencyObject CreateShell();

        // Loads the catalog's modules and initialises each after the modules it depends on.
        protected virtual void InitializeModules()
        {
            ModuleCatalog.Initialize();
            // Every catalog module is initialised here, unlike Prism, which resolves
            // IModuleManager and initialises only modules marked WhenAvailable, leaving OnDemand
            // ones for later.
            foreach (var module in ModuleCatalog.Modules)
            {
                ((IModule)Container.Resolve(module.Type)).Initialize();
                module.State = ModuleState.Initialized;
            }
        }
    }

    public static class UnityContainerHelper
    {
        public static T TryResolve<T>(this IUnityContainer container) where T : class
        {
            try { return container.Resolve<T>(); }
            catch (Exception) { return null; }
        }
    }
}
