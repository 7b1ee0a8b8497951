/*
 * Starts the application through the Prism Unity bootstrapper, which calls the overrides below in
 * a fixed order: ConfigureContainer registers the application services, CreateModuleCatalog points
 * module discovery at a folder, ConfigureRegionAdapterMappings adds a grid adapter, CreateShell
 * opens the main window, and InitializeModules wires views and controllers. CreateShell and
 * InitializeModules share the status field: the first pushes an entry and the second finishes it.
 * The injected Root instance is registered in the container so that every later Resolve of Root
 * returns that same object.
 */
using Microsoft.Practices.Unity;
using System.Windows;
using Microsoft.Practices.Prism.UnityExtensions;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using valtaZo.Sylar.RegionAdapters;
using System.Windows.Controls;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Views;
using System.IO;
using valtaZo.Sylar.Common;
using System;

namespace valtaZo.Sylar
{
    class Bootstrapper : UnityBootstrapper
    {
        /// <summary>
        /// The caller supplies the Root, and RegisterViewsAndServices registers it as the
        /// container's instance.
        /// </summary>
        public Bootstrapper(Root root)
        {
            _root = root;
        }

        private readonly Root _root;
        /// <summary>
        /// The path is built from the application's base directory, so it does not depend on the
        /// current working directory.
        /// </summary>
        private string ModulePath { get; } = AppDomain.CurrentDomain.BaseDirectory + "\\Modules";
        /// <summary>
        /// Set in CreateShell and finished in InitializeModules, so it relies on the bootstrapper
        /// calling CreateShell first.
        /// </summary>
        private Status status;

        protected override void ConfigureContainer()
        {
            // Application types are registered before the base call, which adds Prism's own core
            // services to the same container.
            RegisterViewsAndServices();

            base.ConfigureContainer();
        }

        protected override IModuleCatalog CreateModuleCatalog()
        {
            // Modules are discovered by scanning this folder for assemblies instead of being
            // listed in code.
            return new DirectoryModuleCatalog { ModulePath = ModulePath };
        }

        protected override RegionAdapterMappings ConfigureRegionAdapterMappings()
        {
            var mappings = base.ConfigureRegionAdapterMappings();

            // The adapter lets a DataGridControl host a region, and Unity builds it from its
            // concrete type without a prior registration. The null check skips this if the base
            // returns no mappings.
            if (mappings != null) mappings.RegisterMapping(typeof(Xceed.Wpf.DataGrid.DataGridControl), Container.Resolve<DataGridControlRegionAdapter>());

            return mappings;
        }

        protected override DependencyObject CreateShell()
        {
            // The status entry stays open while the shell loads and modules initialize, and it is
            // closed near the end of InitializeModules.
            status = Container.Resolve<IStatusService>().PushStatus("Initializing modules", this);

            var window = Container.Resolve<ShellWindow>();

            window.Show();

            return window;
        }

        protected override void InitializeModules()
        {
            // The active site is assigned before any controller starts, so controllers and views
            // that resolve Root can read it.
            Container.Resolve<Root>().ActiveSite = Container.Resolve<Site>();

            var regionManager = Container.Resolve<IRegionManager>();

            Container.Resolve<RootController>().Start();
            Container.Resolve<SiteController>().Start();
            Container.Resolve<UnitIsActiveInTimeSpanController>().Start();

            // This uses the region indexer rather than view discovery, so the region must already
            // exist. That holds only because CreateShell has already built the shell window. The
            // final true argument gives the minimap view its own scoped region manager.
            regionManager.Regions["ShellMinimapRegion"].Add(Container.Resolve<MinimapView>(), null, true);

            // RegisterViewWithRegion stores a factory, and each view is resolved only when its
            // region is created. Several registrations on one region, such as PreferencesRegion or
            // StatusRegion below, each add their own view to that region.
            regionManager.RegisterViewWithRegion(RegionNames.NavigatorRegion, () => Container.Resolve<UnitsNavigationView>());
            regionManager.RegisterViewWithRegion(RegionNames.MapRegion, () => Container.Resolve<MapView>());
            regionManager.RegisterViewWithRegion(RegionNames.MapNavigatorRegion, () => Container.Resolve<MapOverlayNavigatorView>());
            regionManager.RegisterViewWithRegion(RegionNames.PreferencesRegion, () => Container.Resolve<GeneralPreferencesViewModel>().View);
            regionManager.RegisterViewWithRegion(RegionNames.PreferencesRegion, () => Container.Resolve<ColorPreferencesView>());
            regionManager.RegisterViewWithRegion(RegionNames.PreferencesRegion, () => Container.Resolve<MapPreferencesView>());
            regionManager.RegisterViewWithRegion(RegionNames.PreferencesRegion, () => Container.Resolve<MonitorPreferencesView>());
            regionManager.RegisterViewWithRegion(RegionNames.SettingsRegion, () => Container.Resolve<GeneralSiteSettingsViewModel>().View);
            regionManager.RegisterViewWithRegion(RegionNames.StatusRegion, () => Container.Resolve<SiteStatusView>());
            regionManager.RegisterViewWithRegion(RegionNames.StatusRegion, () => Container.Resolve<TimeStatusView>());
            regionManager.RegisterViewWithRegion(RegionNames.StatusRegion, () => Container.Resolve<TimeZoneStatusView>());
            regionManager.RegisterViewWithRegion(RegionNames.StatusRegion, () => Container.Resolve<SridStatusView>());
            regionManager.RegisterViewWithRegion(RegionNames.StatusRegion, () => Container.Resolve<TimeSpanServiceStatusView>());
            regionManager.RegisterViewWithRegion(RegionNames.ToolsRegion, () => Container.Resolve<GotoView>());
            regionManager.RegisterViewWithRegion(RegionNames.ToolsRegion, () => Container.Resolve<PlaybackView>());

            // The overlay view is passed as a factory, not an instance, so the container resolves
            // it only when LazyMapOverlayControl invokes that factory.
            regionManager.RegisterViewWithRegion(RegionNames.MapOverlayRegion, () => new LazyMapOverlayControl(() => Container.Resolve<UnitsMapOverlayView>(), "Units", "60", true));
            regionManager.RegisterViewWithRegion(RegionNames.MapOverlayRegion, () => new LazyMapOverlayControl(() => Container.Resolve<SitesMapOverlayView>(), "Sites",  "70", false));
            regionManager.RegisterViewWithRegion(RegionNames.MapOverlayRegion, () => new LazyMapOverlayControl(() => Container.Resolve<CoordinatesMapOverlayView>(), "Coordinates", "99", false));

            regionManager.RegisterViewWithRegion(RegionNames.TimelineRegion, () => Container.Resolve<TimelineView>());
            regionManager.RegisterViewWithRegion(RegionNames.DiagnosticsRegion, () => Container.Resolve<StatusServiceHistoryTableView>());
            regionManager.RegisterViewWithRegion(RegionNames.DiagnosticsRegion, () => Container.Resolve<UnitsTableView>());

            // Each factory call builds a new MenuItem bound to a static routed command. The
            // trailing Separator is added as the last entry of this group.
            regionManager.RegisterViewWithRegion(RegionNames.UnitContextMenuRegion, () => new MenuItem { Header = "Hide units on map", Command = Infrastructure.Commands.HideSelectedUnitsCommand, ToolTip = "Hide selected unit(s) and associated data on the map" });
            regionManager.RegisterViewWithRegion(RegionNames.UnitContextMenuRegion, () => new MenuItem { Header = "Show units on map", Command = Infrastructure.Commands.ShowSelectedUnitsCommand, ToolTip = "Show selected unit(s) and associated data on the map" });
            regionManager.RegisterViewWithRegion(RegionNames.UnitContextMenuRegion, () => new MenuItem { Header = "Show only units on map", Command = Infrastructure.Commands.ShowOnlySelectedUnitsCommand, ToolTip = "Show only selected unit(s) and associated data on the map" });
            regionManager.RegisterViewWithRegion(RegionNames.UnitContextMenuRegion, () => new MenuItem { Header = "Show all units on map", Command = Infrastructure.Commands.ShowAllUnitsCommand, InputGestureText = "*", ToolTip = "Show all units and associated data on the map" });
            regionManager.RegisterViewWithRegion(RegionNames.UnitContextMenuRegion, () => new Separator());

            regionManager.RegisterViewWithRegion(RegionNames.ToolsMenuRegion, () => Container.Resolve<ShowSiteSettingsMenuItem>());
            regionManager.RegisterViewWithRegion(RegionNames.ToolsMenuRegion, () => Container.Resolve<ShowPreferencesMenuItem>());

            // Modules from the folder are loaded only when it exists, so the catalog is never
            // asked to scan a missing folder and the shell runs with only its built-in views.
            if (Directory.Exists(ModulePath)) base.InitializeModules();

            // These controllers start after any modules have initialized, so module registrations
            // are in place before these controllers resolve or run.
            Container.Resolve<Controllers.AnomalyReportingController>().Start();
            Container.Resolve<ActivationController>().Start();
            Container.Resolve<ImportCommandLineArgController>().Start();
            Container.Resolve<SiteCommandLineArgController>().Start();
            Container.Resolve<UriCommandLineArgController>().Start();

            // This controller is started only in LAN mode and is not started in any other mode.
            if (Root.IsLanMode) Container.Resolve<ObsoleteCloseController>().Start();

            Container.Resolve<ReturnToSiteBoundingBoxController>().Start();
            Container.Resolve<IdentifyUnitByNameController>().Start();
            Container.Resolve<IdentifySiteByNameController>().Start();
            Container.Resolve<IdentifyLocationController>().Start();
            Container.Resolve<IdentifyHeightAboveGroundController>().Start();
            Container.Resolve<IdentifyDateTimeController>().Start();

            // Closing the status entry marks the end of start-up for the status service.
            status.Finish("Modules initialized");

            (Application.Current as App).IsInitialized = true;
        }

        /// <summary>
        /// Services registered with ContainerControlledLifetimeManager are singletons within this
        /// container, so all consumers share one instance. Types registered without a lifetime
        /// manager, such as the windows and views, produce a new instance on each Resolve.
        /// </summary>
        private void RegisterViewsAndServices()
        {
            Container
                .RegisterInstance(_root)
                .RegisterType<IPreferencesWindow, PreferencesWindow>()
                .RegisterType<ISiteSettingsWindow, SiteSettingsWindow>()
                .RegisterType<IGeneralPreferencesView, GeneralPreferencesView>()
                .RegisterType<IGeneralSiteSettingsView, GeneralSiteSettingsView>()
                .RegisterType<IStatusService, StatusService>(new ContainerControlledLifetimeManager())
                .RegisterType<ISitesService, DirectorySitesService>(new ContainerControlledLifetimeManager())
                .RegisterType<ITimeSpanService, TimeSpanService>(new ContainerControlledLifetimeManager())
                .RegisterType<ActivationHistoryService>(new ContainerControlledLifetimeManager())
                .RegisterType<IMapOverlaySettingsService, MapOverlaySettingsService>(new ContainerControlledLifetimeManager())
                .RegisterType<ISpatialReferenceSystemService, WktCsvFileSpatialReferenceSystemService>(new ContainerControlledLifetimeManager())
                .RegisterType<ICoordinateTransformService, ProjNetCoordinateTransformService>(new ContainerControlledLifetimeManager())
                .RegisterType<Common.ISchedulerService, Common.DispatcherSchedulerService>()
                .RegisterType<MapToolWindowsService>(new ContainerControlledLifetimeManager())
                .RegisterType<IAlarmClockService, AlarmClockService>();

            // The ITimeService implementation is chosen once at registration time, so
            // Root.IsDemoMode must already hold its final value when ConfigureContainer runs.
            if (Root.IsDemoMode) Container.RegisterType<ITimeService, DemoTimeService>();
            else Container.RegisterType<ITimeService, TimeService>();
        }
    }
}
