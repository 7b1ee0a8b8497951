/*
 * Plugs the PAMS server features into the host shell as a Prism module. Initialize runs these
 * steps in order: it migrates or seeds user settings, hooks Close onto the shell's composite close
 * command, registers services in Unity, merges the module's resources and starts the controllers.
 * It then attaches view factories to regions, adds the pre-start editors when allowed, adds
 * keyboard shortcuts and, in demo mode, switches to replay. StartControllers stores the twelve
 * history poll controllers in fields so that Close can save settings and stop them at shutdown. A
 * settings change handler attached in the constructor can add the pre-start editors later, and a
 * flag shared with Initialize keeps them from being registered twice.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Controllers;
using valtaZo.Sylar.Modules.PAMS.Server.Dashboards;
using valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Columns;
using valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production;
using valtaZo.Sylar.Modules.PAMS.Server.Resources;
using valtaZo.Sylar.Modules.PAMS.Server.Views;
using valtaZo.Sylar.Modules.PAMS.Server.Views.DeviceUnitHeading;
using valtaZo.Sylar.Modules.PAMS.Server.Views.DeviceUnitTimeline;
using valtaZo.Sylar.Modules.PAMS.Server.Views.Diagnostics;
using valtaZo.Sylar.Modules.PAMS.Server.Views.MapOverlays.SpatialModel;
using valtaZo.Sylar.Modules.PAMS.Server.Views.Navigators.ActiveEvent;
using valtaZo.Sylar.Modules.PAMS.Server.Views.Navigators.ActivityNavigator;
using valtaZo.Sylar.Modules.PAMS.Server.Views.Navigators.EventFilter;
using valtaZo.Sylar.Modules.PAMS.Server.Views.Navigators.EventNavigator;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    /// <summary>
    /// ModuleName is the key Prism's module catalog uses for this module, so it must stay unique
    /// among loaded modules.
    /// </summary>
    [Module(ModuleName = "valtaZo.Sylar.Modules.PAMS.Server")]
    public class PamsServerModule : IModule
    {
        /// <summary>
        /// Serves both as the registry filled by RegisterViewsAndServices and as the factory behind
        /// every controller and view this module creates, including the lazy region factories that
        /// resolve long after Initialize returns.
        /// </summary>
        private readonly IUnityContainer _container;
        /// <summary>
        /// Receives every view factory registered in Initialize and
        /// AddPreStartViewsToMasterDataEditor; the regions build the views from those factories on
        /// demand.
        /// </summary>
        private readonly IRegionManager _regionManager;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Read only inside the demo-mode callback queued by Initialize, where it supplies the
        /// selected date and shift for replay.
        /// </summary>
        private readonly ITimeSpanService _timeSpanService;

        #region Top-level controllers
        /// <summary>
        /// These poll controllers are kept as fields, unlike the other controllers started in
        /// StartControllers, because Close has to reach them again to stop them. They are null
        /// until StartControllers assigns them.
        /// </summary>
        private LoadCycleHistoryPollController _loadCycleHistoryPollController;
        private LoaderLoadCycleHistoryPollController _loaderLoadCycleHistoryPollController;
        private PositionHistoryPollController _positionHistoryPollController;
        private EventsPollController _eventsPollController;
        private TimedStatusHistoryPollController _timedStatusHistoryPollController;
        private PlantManagerCycleHistoryPollController _plantManagerCycleHistoryPollController;
        private ServiceMeterHistoryPollController _serviceMeterHistoryPollController;
        private ParameterHistoryPollController _parameterHistoryPollController;
        private DozerPushCycleHistoryPollController _dozerPushCycleHistoryPollController;
        private DefectReportHistoryPollController _defectReportHistoryPollController;
        private PreStartResultHistoryPollController _preStartResultHistoryPollController;
        private MachinePoseHistoryPollController _machinePoseHistoryPollController;
        #endregion

        /// <summary>
        /// Set only by AddPreStartViewsToMasterDataEditor and read by both the settings handler and
        /// Initialize, so the three pre-start editor views end up in the master data editor region
        /// once at most, whichever path asks first. Nothing resets it, so the views stay once
        /// added.
        /// </summary>
        private bool _isPreStartViewsAddedToMasterDataEditor;

        /// <summary>
        /// Unity supplies all four dependencies when it builds the module; the constructor only
        /// stores them and subscribes to settings changes, while all real setup waits for
        /// Initialize.
        /// </summary>
        public PamsServerModule(
            IUnityContainer container,
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            ITimeSpanService timeSpanService)
        {
            _container = container;
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            _timeSpanService = timeSpanService;

            // Subscribes to the shared static settings instance, so the handler also fires for
            // settings changes made between construction and Initialize. That is why Initialize
            // checks the flag again before adding the pre-start views.
            Properties.Settings.Default.PropertyChanged += Default_PropertyChanged;
        }

        /// <summary>
        /// Reacts to settings changes but only acts on one case, adding the pre-start editors when
        /// their setting becomes true at run time.
        /// </summary>
        private void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // All three tests must pass. The changed property must be this setting, its new value
            // must be true and the views must not be in yet. Turning the setting off removes
            // nothing, and toggling on, off, on registers the views once, because the flag is
            // already true on the second on.
            if (e.PropertyName == nameof(Properties.Settings.Default.ShowPreStartViewsOnMasterDataEditor) &&
                Properties.Settings.Default.ShowPreStartViewsOnMasterDataEditor &&
                !_isPreStartViewsAddedToMasterDataEditor)

            {
                AddPreStartViewsToMasterDataEditor();
            }
        }

        /// <summary>
        /// ApplicationSettingsBase.Upgrade migrates previously stored user settings into the
        /// current settings store. Initialize calls it only while UpgradeRequired is true, and
        /// Close clears that flag.
        /// </summary>
        private static void UpgradeSettings()
        {
            Properties.Settings.Default.Upgrade();
        }

        /// <summary>
        /// The menu items built by GetMenuItem only display their shortcut text. These KeyBindings
        /// on the main window are what make Ctrl+Shift+M, Ctrl+D, Ctrl+Alt+M and Ctrl+Alt+P run the
        /// same commands. Application.Current.MainWindow must already exist when this runs.
        /// </summary>
        private void AddMainWindowKeyBindings()
        {
            // Ctrl+Shift+M is used here and Ctrl+Alt+M below, so the two M shortcuts are told
            // apart only by their modifiers.
            Application.Current.MainWindow.InputBindings.Add(new KeyBinding(Commands.ShowMasterDataEditorCommand,
                Key.M, ModifierKeys.Control | ModifierKeys.Shift));
            Application.Current.MainWindow.InputBindings.Add(new KeyBinding(Commands.ShowDataEditorCommand, Key.D,
                ModifierKeys.Control));
            Application.Current.MainWindow.InputBindings.Add(new KeyBinding(Commands.ShowMaintenanceDashboardCommand,
                Key.M, ModifierKeys.Control | ModifierKeys.Alt));
            Application.Current.MainWindow.InputBindings.Add(new KeyBinding(Commands.ShowProductionDashboardCommand,
                Key.P, ModifierKeys.Control | ModifierKeys.Alt));
        }

        /// <summary>
        /// Runs when the shell's composite close command runs, because Initialize registers it as a
        /// child command. It saves settings first and then stops every history poll controller, so
        /// it relies on StartControllers having assigned all twelve fields.
        /// </summary>
        private void Close()
        {
            // Cleared before saving so that the saved settings record the upgrade as done and the
            // next start skips Upgrade.
            Properties.Settings.Default.UpgradeRequired = false;

            // A failed save is traced and swallowed so that shutdown goes on and the poll
            // controllers below are still stopped.
            try
            {
                Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                Trace.TraceError("Failed to save settings: {0}", ex);
            }

            // Stop is called on every one of the twelve, including those StartControllers resolved
            // but never started because their poll setting was off.
            _positionHistoryPollController.Stop();
            _eventsPollController.Stop();
            _timedStatusHistoryPollController.Stop();
            _plantManagerCycleHistoryPollController.Stop();
            _loadCycleHistoryPollController.Stop();
            _loaderLoadCycleHistoryPollController.Stop();
            _serviceMeterHistoryPollController.Stop();
            _parameterHistoryPollController.Stop();
            _dozerPushCycleHistoryPollController.Stop();
            _defectReportHistoryPollController.Stop();
            _preStartResultHistoryPollController.Stop();
            _machinePoseHistoryPollController.Stop();
        }

        /// <summary>
        /// Fills the Unity container before anything resolves from it. In Initialize it runs ahead
        /// of StartControllers and the region factories. ServerRoot.Instance is registered as an
        /// existing object, and IPamsDataCache uses ContainerControlledLifetimeManager, so every
        /// resolve of the cache shares one instance. The other mappings have no lifetime manager
        /// and give a new object per resolve, so IDataService and
        /// IEventBasedAsynchronousDataService map to the same class without sharing an instance.
        /// Each importer is registered under its own class name, which lets several implementations
        /// of one interface coexist instead of the last one replacing the first.
        /// </summary>
        protected void RegisterViewsAndServices()
        {
            _container
                .RegisterInstance(ServerRoot.Instance)
                .RegisterType<IDataService, EventBasedAsynchronousDataService>()
                .RegisterType<IEventBasedAsynchronousDataService, EventBasedAsynchronousDataService>()
                .RegisterType<IPamsDataCache, ProtocolBuffersCache>(new ContainerControlledLifetimeManager())
                .RegisterType<ISchedulerService, DispatcherSchedulerService>()
                .RegisterType<IProductionDataFactory, ProductionDataFactory>()
                .RegisterType<IPamsServerSettingsView, PamsServerSettingsView>()
                .RegisterType<IDashboardSettingsView, DashboardSettingsView>()
                .RegisterType<IGeofenceImporter, CsvVulcanENGeofenceImporter>(typeof(CsvVulcanENGeofenceImporter).Name)
                .RegisterType<IGeofenceImporter, CsvPamsLatLonGeofenceImporter>(typeof(CsvPamsLatLonGeofenceImporter).Name)
                .RegisterType<IOperatorImporter, CsvOperatorImporter>(typeof(CsvOperatorImporter).Name)
                .RegisterType<IMaterialImporter, CsvMaterialImporter>(typeof(CsvMaterialImporter).Name)
                .RegisterType<ISpeedLimitRuleImporter, CsvSpeedLimitRuleImporter>(typeof(CsvSpeedLimitRuleImporter).Name)
                .RegisterType<IDelayCodeMapRuleImporter, CsvDelayCodeMapImporter>(typeof(CsvDelayCodeMapImporter).Name)
                .RegisterType<IDelayCodeImporter, CsvDelayCodeImporter>(typeof(CsvDelayCodeImporter).Name)
                .RegisterType<IActivityImporter, CsvActivityImporter>(typeof(CsvActivityImporter).Name)
                .RegisterType<IPositionHistoryMapOverlayView, PositionHistoryMapOverlayView>()
                .RegisterType<IEventsMapOverlayView, EventsMapOverlayView>()
                .RegisterType<IGeofencesMapOverlayView, GeofencesMapOverlayView>();
        }

        /// <summary>
        /// Prism calls this after constructing the module. Order matters here. Settings are settled
        /// first, Close is hooked and the services are registered before any controller resolves
        /// them. Resources are merged before views are built and controllers start before region
        /// factories run. Key bindings come after the region setup, and demo replay is deferred to
        /// dispatcher idle.
        /// </summary>
        public void Initialize()
        {
            // UpgradeRequired stays true until a Close has saved it as false, so the upgrade runs
            // on every start until one save succeeds.
            if (Properties.Settings.Default.UpgradeRequired)
            {
                UpgradeSettings();
            }

            // Credentials can be null when no credential store has been saved yet. Seeding an
            // empty CredentialStore here means the property is non-null once Initialize has passed
            // this point.
            if (Properties.Settings.Default.Credentials == null)
            {
                Properties.Settings.Default.Credentials = new CredentialStore();
            }
            // Registering with the shell's composite CloseCommand makes Close run whenever that
            // command runs, alongside whatever else the shell has registered with it.
            Infrastructure.Commands.CloseCommand.RegisterCommand(new DelegateCommand(Close));

            RegisterViewsAndServices();

            // Merged into the application resources before any view in this module is created, so
            // resource lookups from those views can find the module's styles and templates.
            Application.Current.Resources.MergedDictionaries.Add(new PamsServerResourceDictionary());

            // Runs before the region factories are registered, and it is also what assigns the
            // poll controller fields that Close later stops.
            StartControllers();

            // Each RegisterViewWithRegion stores a factory, not a view. Prism runs it when the
            // named region is created, so nothing here is resolved until the shell shows that
            // region. Each factory calls Resolve or new on every run. Navigators pass through
            // GetViewWithBinding so an access-code key controls their visibility. Map overlays are
            // wrapped in LazyMapOverlayControl with an inner factory, which defers resolving the
            // overlay itself. The regions named by plain strings, such as the data editor and
            // master data editor regions, must match the names used wherever those regions are
            // declared.
            _regionManager.RegisterViewWithRegion(RegionNames.StatusRegion, () => _container.Resolve<PamsServerStatusView>())

                .RegisterViewWithRegion(RegionNames.ToolsMenuRegion, () => GetMenuItem("Master Data Editor...", "Ctrl+Shift+M",
                    Commands.ShowMasterDataEditorCommand))
                .RegisterViewWithRegion(RegionNames.ToolsMenuRegion, () => GetMenuItem("Data Editor...", "Ctrl+D",
                    Commands.ShowDataEditorCommand))
                .RegisterViewWithRegion(RegionNames.ToolsMenuRegion, () => GetMenuItem("Maintenance Dashboard...",
                    "Ctrl+Alt+M", Commands.ShowMaintenanceDashboardCommand))
                .RegisterViewWithRegion(RegionNames.ToolsMenuRegion, () => GetMenuItem("Production Dashboard...", "Ctrl+Alt+P",
                    Commands.ShowProductionDashboardCommand))
                .RegisterViewWithRegion(RegionNames.ToolsMenuRegion, () => ToolsSeperatorMenuItem)
                .RegisterViewWithRegion(RegionNames.ToolsMenuRegion, () => new MenuItem
                {
                    Header = "As-Built Export Tool...",
                    Command = Commands.ShowAsBuiltToolCommand
                })
                .RegisterViewWithRegion(RegionNames.MapContextMenuRegion, () => new Separator())
                .RegisterViewWithRegion(RegionNames.MapContextMenuRegion, () => new Views.MapContextMenuItems.ShowAllEvents.ShowAllEventsMenuItem())

                // Settings Tab
                .RegisterViewWithRegion(RegionNames.SettingsRegion,
                    () => _container.Resolve<PamsServerSettingsViewModel>().View)
                .RegisterViewWithRegion(RegionNames.SettingsRegion,
                    () => _container.Resolve<DashboardSettingsViewModel>().View)

                .RegisterViewWithRegion(RegionNames.PreferencesRegion,
                    () => _container.Resolve<PamsServerPreferencesView>())

                // Debug Tab
                .RegisterViewWithRegion(RegionNames.DiagnosticsRegion, () => _container.Resolve<PamDiagnosticsView>())
                .RegisterViewWithRegion(ModuleRegionNames.Diagnostics, () => _container.Resolve<ErrorTableView>())
                .RegisterViewWithRegion(ModuleRegionNames.Diagnostics, () => _container.Resolve<PamsServerMasterDataTableView>())
                .RegisterViewWithRegion(ModuleRegionNames.Diagnostics, () => _container.Resolve<LiveDataTableView>())
                .RegisterViewWithRegion(ModuleRegionNames.Diagnostics, () => _container.Resolve<PamsServerDozerPushCycleTableView>())
                .RegisterViewWithRegion(ModuleRegionNames.Diagnostics, () => _container.Resolve<PamsServerEventsTableView>())
                .RegisterViewWithRegion(ModuleRegionNames.Diagnostics, () => _container.Resolve<PositionHistoryTableView>())
                .RegisterViewWithRegion(ModuleRegionNames.Diagnostics, () => _container.Resolve<ServiceMeterHistoryTableView>())
                .RegisterViewWithRegion(ModuleRegionNames.Diagnostics, () => _container.Resolve<TimedStatusHistoryTableView>())
                .RegisterViewWithRegion(ModuleRegionNames.Diagnostics, () => _container.Resolve<VersionsTableView>())
                .RegisterViewWithRegion(ModuleRegionNames.Diagnostics, () => _container.Resolve<PlantManagerCycleHistoryTableView>())
                .RegisterViewWithRegion(ModuleRegionNames.Diagnostics, () => _container.Resolve<PreStartResultTableView>())
                .RegisterViewWithRegion(ModuleRegionNames.Diagnostics, () => _container.Resolve<DefectReportTableView>())
                .RegisterViewWithRegion(ModuleRegionNames.Diagnostics, () => _container.Resolve<LoaderLoadCycleTableView>())
                .RegisterViewWithRegion(ModuleRegionNames.Diagnostics, () => _container.Resolve<MachinePosesTableView>())

                // Operator Tab
                .RegisterViewWithRegion(RegionNames.NavigatorRegion,
                    () => GetViewWithBinding(_container.Resolve<OperatorNavigatorView>(), "NavigatorOperatorAccessCodes"))

                // Event Tab
                .RegisterViewWithRegion(RegionNames.NavigatorRegion,
                    () => GetViewWithBinding(_container.Resolve<ActiveEventNavigatorView>(),
                        "NavigatorEventsAccessCodes"))
                .RegisterViewWithRegion(RegionNames.NavigatorRegion,
                    () => GetViewWithBinding(_container.Resolve<ActivityNavigatorView>(),
                        "NavigatorActivityAccessCodes"))
                .RegisterViewWithRegion(RegionNames.NavigatorRegion,
                    () => GetViewWithBinding(_container.Resolve<EventFilterNavigatorView>(),
                        "NavigatorEventCodeAccessCode"))
                .RegisterViewWithRegion(RegionNames.NavigatorRegion,
                    () => GetViewWithBinding(_container.Resolve<EventNavigatorView>(), "NavigatorEventsAccessCodes"))

                // Map Overlays
                .RegisterViewWithRegion(RegionNames.MapOverlayRegion, () => new LazyMapOverlayControl(() => _container.Resolve<GeofencesViewerMapOverlayPresenter>().View, "Geofences", "30", false))
                .RegisterViewWithRegion(RegionNames.MapOverlayRegion, () => new LazyMapOverlayControl(() => _container.Resolve<SpatialModelMapOverlayView>(), "Spatial models", "33", false))
                .RegisterViewWithRegion(RegionNames.MapOverlayRegion, () => new LazyMapOverlayControl(() => _container.Resolve<LoaderRadiiMapOverlayView>(), "Loader radii", "35", false))
                .RegisterViewWithRegion(RegionNames.MapOverlayRegion, () => new LazyMapOverlayControl(() => _container.Resolve<EventHeatMapOverlayView>(), "Event density", "32", false))
                .RegisterViewWithRegion(RegionNames.MapOverlayRegion, () => new LazyMapOverlayControl(() => _container.Resolve<EventsMapOverlayPresenter>().View, "Events", "40", false))
                .RegisterViewWithRegion(RegionNames.MapOverlayRegion, () => new LazyMapOverlayControl(() => _container.Resolve<PositionFixTypeMapOverlayView>(), "Position fix type", "37", false))
                .RegisterViewWithRegion(RegionNames.MapOverlayRegion, () => new LazyMapOverlayControl(() => _container.Resolve<PositionSpeedMapOverlayView>(), "Speed", "38", false))
                .RegisterViewWithRegion(RegionNames.MapOverlayRegion, () => new LazyMapOverlayControl(() => _container.Resolve<PositionHistoryLatencyMapOverlayView>(), "Position latency", "35", false))
                .RegisterViewWithRegion(RegionNames.MapOverlayRegion, () => new LazyMapOverlayControl(() => _container.Resolve<PositionHistoryMapOverlayPresenter>().View, "Position history", "33", false))
                .RegisterViewWithRegion(RegionNames.MapOverlayRegion, () => new LazyMapOverlayControl(() => _container.Resolve<MachinePoseCutFill3DView>(), "Dozer Cut & Fill", "26", false))
                .RegisterViewWithRegion(RegionNames.MapOverlayRegion, () => new LazyMapOverlayControl(() => _container.Resolve<AsBuiltMapOverlayView>(), "As-built", "27", false))

                // Map Overlay Settings
                .RegisterViewWithRegion(RegionNames.MapOverlaySettingsRegion, () => _container.Resolve<PositionHistoryLatencyMapOverlaySettingsView>())
                .RegisterViewWithRegion(RegionNames.MapOverlaySettingsRegion, () => _container.Resolve<PositionSpeedMapOverlaySettingsView>())
                .RegisterViewWithRegion(RegionNames.MapOverlaySettingsRegion, () => _container.Resolve<EventHeatMapOverlaySettingsView>())

                // Measurements
                .RegisterViewWithRegion(RegionNames.MeasurementResultRegion, () => _container.Resolve<PositionHistoryMeasureAreaView>())
                .RegisterViewWithRegion(RegionNames.MeasurementResultRegion, () => _container.Resolve<TruckLoadCyclesMeasureAreaView>())
                .RegisterViewWithRegion(RegionNames.MeasurementResultRegion, () => _container.Resolve<EventsMeasureAreaView>())

                // Unit Details
                .RegisterViewWithRegion(RegionNames.UnitDescriptionRegion, () => _container.Resolve<UnitDescriptionView>())
                .RegisterViewWithRegion(RegionNames.UnitToolTipRegion, () => _container.Resolve<UnitToolTipView>())
                .RegisterViewWithRegion(RegionNames.UnitContextMenuRegion, () => _container.Resolve<NexisScreenRemoteAccessMenuItemView>())
                .RegisterViewWithRegion(RegionNames.UnitContextMenuRegion, () => _container.Resolve<CopyIpAddressUnitContextMenuItemView>())
                .RegisterViewWithRegion(RegionNames.UnitContextMenuRegion, () => _container.Resolve<OpenNexisWebpageUnitContextMenuView>())
                .RegisterViewWithRegion(RegionNames.UnitIconRegion, () => _container.Resolve<BypassModeUnitIconView>())
                .RegisterViewWithRegion(RegionNames.UnitMapIconRegion, () => _container.Resolve<BypassModeUnitIconView>())
                .RegisterViewWithRegion(RegionNames.UnitHeadingRegion, () => _container.Resolve<DeviceUnitHeadingView>())
                .RegisterViewWithRegion(RegionNames.UnitMapHeadingRegion, () => _container.Resolve<DeviceUnitMapHeadingView>())
                .RegisterViewWithRegion(RegionNames.UnitIconRegion, () => _container.Resolve<PamsdUpTimedStatusHistoryUnitHeadingView>())

                // Unit Timeline Summary
                .RegisterViewWithRegion(RegionNames.UnitTimelineRegion, () => _container.Resolve<DeviceUnitTimelineView>())
                .RegisterViewWithRegion(RegionNames.UnitTimelineSummaryRegion, () => _container.Resolve<UtilisationUnitTimelineSummaryView>())
                .RegisterViewWithRegion(RegionNames.UnitTimelineSummaryRegion, () => _container.Resolve<EventsUnitTimelineSummaryView>())
                .RegisterViewWithRegion(RegionNames.UnitTimelineSummaryRegion, () => _container.Resolve<DozerPushCyclesUnitTimelineSummaryView>())
                .RegisterViewWithRegion(RegionNames.UnitTimelineToolsRegion, () => _container.Resolve<ShowEventsUnitTimelineTool>())
                .RegisterViewWithRegion(RegionNames.UnitTimelineToolsRegion, () => _container.Resolve<ShowPositionFixTypeUnitTimelineToolView>())

                // Unit Heading
                .RegisterViewWithRegion(ModuleRegionNames.DeviceHeadingRegion, () => _container.Resolve<EventsUnitHeadingView>())
                .RegisterViewWithRegion(ModuleRegionNames.DeviceHeadingRegion, () => _container.Resolve<FuelUnitHeadingView>())
                .RegisterViewWithRegion(ModuleRegionNames.DeviceHeadingRegion, () => _container.Resolve<TimedStatusHistoryUnitHeadingView>())
                .RegisterViewWithRegion(ModuleRegionNames.DeviceHeadingRegion, () => _container.Resolve<PreStartResultUnitHeadingView>())


                // Unit Heading (Map)
                .RegisterViewWithRegion(ModuleRegionNames.DeviceMapHeadingRegion, () => _container.Resolve<EventsUnitHeadingView>())
                .RegisterViewWithRegion(ModuleRegionNames.DeviceMapHeadingRegion, () => _container.Resolve<FuelUnitHeadingView>())
                .RegisterViewWithRegion(ModuleRegionNames.DeviceMapHeadingRegion, () => _container.Resolve<TimedStatusHistoryMapUnitHeadingView>())

                // Unit Timeline
                .RegisterViewWithRegion(ModuleRegionNames.DeviceTimelineRegion, () => _container.Resolve<EventsTimelineView>())
                .RegisterViewWithRegion(ModuleRegionNames.DeviceTimelineBackgroundRegion, () => _container.Resolve<TimedStatusHistoryTimelineView>())
                .RegisterViewWithRegion(ModuleRegionNames.DeviceTimelineBackgroundRegion, () => _container.Resolve<PositionFixTypeTimelineView>())
                .RegisterViewWithRegion(ModuleRegionNames.DeviceTimelineBackgroundRegion, () => _container.Resolve<DozerPushCycleTimelineView>())
                .RegisterViewWithRegion(ModuleRegionNames.DeviceTimelineBackgroundRegion, () => _container.Resolve<PlantManagerCycleTimelineView>())
                .RegisterViewWithRegion(ModuleRegionNames.DeviceTimelineBackgroundRegion, () => _container.Resolve<ServiceMeterReadingTimelineView>())
                .RegisterViewWithRegion(ModuleRegionNames.DeviceTimelineBackgroundRegion, () => _container.Resolve<PreStartResultsTimelineView>())
                .RegisterViewWithRegion(RegionNames.TimelineSummaryRegion, () => _container.Resolve<UtilisationTimelineSummaryView>())
                .RegisterViewWithRegion(RegionNames.TimelineSummaryRegion, () => _container.Resolve<EventsTimelineSummaryView>())

                // Data Editors
                .RegisterViewWithRegion("PamsServer_DataEditors",
                    () => _container.Resolve<EventHistoryEditorView>())

                // Master Data Editors
                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<ActivitiesEditorView>())

                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<ActivityMapEditorView>())

                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<DelayCodesEditorView>())

                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<DelayCodeMapEditorView>())

                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<DevicesEditorView>())

                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<GeofencesEditorView>())

                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<MaterialsEditorView>())

                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<MaterialDestinationRulesEditorView>())

                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<MaterialMismatchRulesEditorView>())

                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<OperatorsEditorView>())

                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<AutoLogoffRulesEditorView>())

                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<ActivityDelayLogoffRulesEditorView>())

                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<ShiftsEditorView>())

                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<LoadGroupsEditorView>())

                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<LoadGroups2EditorView>())

                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<VehicleSpeedRulesEditorView>())

                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<StaticProtectionRulesEditorView>())

                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<VehicleProtectionRulesEditorView>())

                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<VehicleExclusionRulesEditorView>())

                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<CommsMonitoringRulesEditorView>())
                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<RequiredVersionsEditorView>())
                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<GeofenceTimedStatusRulesEditorView>())
                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                () => _container.Resolve<FixedObjectEditorView>())
                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                () => _container.Resolve<FixedObjectProximitiRulesEditorView>())
                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<CoastingInNeutralRulesEditorView>())
                    .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<EngineOverspeedRulesEditorView>())
                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<EngineUnderspeedRulesEditorView>())
                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<BrakeOverheatingRulesEditorView>())
                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<BodyUpInMotionRulesEditorView>())
                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<TransmissionAbuseRulesEditorView>())
                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<GearSelectionRulesEditorView>())
                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<ServiceBrakeRulesEditorView>())
                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                () => _container.Resolve<PayloadOverloadRulesEditorView>())
                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<TargetPayloadRulesEditorView>())

                //General Dashboard
                .RegisterViewWithRegion(ModuleRegionNames.GeneralDashboardColumnRegion, () => _container.Resolve<DevicesColumnView>())
                .RegisterViewWithRegion(ModuleRegionNames.GeneralDashboardColumnRegion, () => _container.Resolve<DeviceTypeColumn>())
                .RegisterViewWithRegion(ModuleRegionNames.GeneralDashboardColumnRegion, () => _container.Resolve<LocationColumn>())
                .RegisterViewWithRegion(ModuleRegionNames.GeneralDashboardColumnRegion, () => _container.Resolve<EventCountColumn>())
                .RegisterViewWithRegion(ModuleRegionNames.GeneralDashboardColumnRegion, () => _container.Resolve<UtilisationColumn>())
                .RegisterViewWithRegion(ModuleRegionNames.GeneralDashboardColumnRegion, () => _container.Resolve<TimelineColumn>())
                .RegisterViewWithRegion(ModuleRegionNames.GeneralDashboardColumnRegion, () => _container.Resolve<BrakeTemperatureColumn>())
                .RegisterViewWithRegion(ModuleRegionNames.GeneralDashboardColumnRegion, () => _container.Resolve<EngineTemperatureColumn>())
                .RegisterViewWithRegion(ModuleRegionNames.GeneralDashboardColumnRegion, () => _container.Resolve<OilPressureColumn>())
                .RegisterViewWithRegion(ModuleRegionNames.GeneralDashboardColumnRegion, () => _container.Resolve<BoostPressureColumn>())
                .RegisterViewWithRegion(ModuleRegionNames.GeneralDashboardColumnRegion, () => _container.Resolve<FuelColumn>())
                .RegisterViewWithRegion(ModuleRegionNames.GeneralDashboardColumnRegion, () => _container.Resolve<SMUColumn>())
                .RegisterViewWithRegion(ModuleRegionNames.GeneralDashboardColumnRegion, () => _container.Resolve<ProductColumn>())
                .RegisterViewWithRegion(ModuleRegionNames.GeneralDashboardColumnRegion, () => _container.Resolve<WasteColumn>())

                .RegisterViewWithRegion(ModuleRegionNames.GeneralDashboardTickerRegion, () => _container.Resolve<EventTicker>())
                .RegisterViewWithRegion(ModuleRegionNames.DashboardDeviceTimelineRegion, () => _container.Resolve<UtilisationTimedStatusHistoryTimelineView>())
                .RegisterViewWithRegion(ModuleRegionNames.GeneralDashboardToolbarRegion, () => _container.Resolve<SwitchUtilisation>())
                .RegisterViewWithRegion(ModuleRegionNames.GeneralDashboardToolbarRegion, () => _container.Resolve<SelectColumns>())
                .RegisterViewWithRegion(ModuleRegionNames.GeneralDashboardToolbarRegion, () => _container.Resolve<EventFilter>())
                .RegisterViewWithRegion(ModuleRegionNames.GeneralDashboardToolbarRegion, () => _container.Resolve<FontSelector>())

                //Production Dashboard
                .RegisterViewWithRegion(ModuleRegionNames.ProductionChartRegion, () => _container.Resolve<LoadPayloadTargetGraph>())
                .RegisterViewWithRegion(ModuleRegionNames.ProductionChartRegion, () => _container.Resolve<AverageLoadLine>())
                .RegisterViewWithRegion(ModuleRegionNames.ProductionChartRegion, () => _container.Resolve<CycleTimesGraph>())
                .RegisterViewWithRegion(ModuleRegionNames.ProductionChartRegion, () => _container.Resolve<LoadPassCountGraph>())
                .RegisterViewWithRegion(ModuleRegionNames.ProductionChartRegion, () => _container.Resolve<LoadPassWeightGraph>())
                .RegisterViewWithRegion(ModuleRegionNames.ProductionDashboardTimelineRegion, () => _container.Resolve<LoadingOperator>())
                .RegisterViewWithRegion(ModuleRegionNames.ProductionDashboardTimelineRegion, () => _container.Resolve<DelayTimedStatusTimeline>())
                .RegisterViewWithRegion(ModuleRegionNames.ProductionDashboardTimelineRegion, () => _container.Resolve<UtlisationTimeline>())
                .RegisterViewWithRegion(ModuleRegionNames.ProductionDashboardStatusRegion, () => _container.Resolve<LoaderProductivityStatus>())
                .RegisterViewWithRegion(ModuleRegionNames.ProductionDashboardCircuitRegion, () => _container.Resolve<LoaderCircuitPath>())
                .RegisterViewWithRegion(ModuleRegionNames.DeviceActiveInTimespanRegion,
                    () => _container.Resolve<DeviceActiveInTimespanShadow>())
                .RegisterViewWithRegion(ModuleRegionNames.DeviceActiveInTimespanBarRegion,
                () => _container.Resolve<DeviceActiveInTimespanBar>())
                .RegisterViewWithRegion(ModuleRegionNames.DashboardLoaderSummaryRegion, () => _container.Resolve<DigRateSummary>())
                .RegisterViewWithRegion(ModuleRegionNames.ProductionStatusCardRegion, () => _container.Resolve<WorkingTimeCard>())
                .RegisterViewWithRegion(ModuleRegionNames.ProductionStatusCardRegion, () => _container.Resolve<LoadingTimeCard>())
                .RegisterViewWithRegion(ModuleRegionNames.ProductionStatusCardRegion, () => _container.Resolve<TruckCountCard>())
                .RegisterViewWithRegion(ModuleRegionNames.ProductionStatusCardRegion, () => _container.Resolve<LoadCountCard>())
                .RegisterViewWithRegion(ModuleRegionNames.ProductionStatusCardRegion, () => _container.Resolve<AverageLoadPasses>())
                .RegisterViewWithRegion(ModuleRegionNames.ProductionStatusCardRegion, () => _container.Resolve<FirstAndLastPassCard>())
                .RegisterViewWithRegion(ModuleRegionNames.ProductionStatusCardRegion, () => _container.Resolve<AveragePassWeightCard>())

                // Permissions Tab
                .RegisterViewWithRegion(RegionNames.PermissionsRegion, () => _container.Resolve<UserPermissionsView>());

            // Pre-start editors are added in every case except LAN mode with the setting off.
            // Outside LAN mode they are always added. In LAN mode they wait until the setting is
            // true, either now or later through the settings handler.
            if (!Infrastructure.Root.IsLanMode ||
                Properties.Settings.Default.ShowPreStartViewsOnMasterDataEditor)

            {
                // The settings handler may already have added them if the setting changed after
                // construction, so the flag is checked again to avoid a second set of views.
                if (!_isPreStartViewsAddedToMasterDataEditor)
                {
                    AddPreStartViewsToMasterDataEditor();
                }
            }

            // Done after the region setup, and it needs the shell's main window to exist already.
            AddMainWindowKeyBindings();

            // Demo mode holds the position, parameter, service meter and timed status history
            // reference counters with this module as the holder. This module never decrements
            // them, so they stay held for the rest of the run.
            if (Infrastructure.Root.IsDemoMode)
            {
                //Start position history slingshot
                ServerRoot.Instance.PositionHistoryReferenceCounter.Increment(this);

                //Start fuel level slingshot
                ServerRoot.Instance.ParameterHistoryReferenceCounter.Increment(this);

                //Start SMU history slingshot
                ServerRoot.Instance.ServiceMeterHistoryReferenceCounter.Increment(this);

                //Start timed status history slingshot
                ServerRoot.Instance.TimedStatusHistoryReferenceCounter.Increment(this);

                // Turn on Playback mode
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Queued at ApplicationIdle, so it runs only after the dispatcher has cleared
                    // startup work queued at higher priority, when the time span service and the
                    // shell are in place.
                    Console.WriteLine("Turning Playback mode on in Application Idle");
                    // The selected date and shift are set from the current ones first. The replay
                    // time is then set from Root.DemoTime, and TimeMode is switched to Past last,
                    // once the replay time is already in place.
                    _timeSpanService.SelectedUtcDate = _timeSpanService.GetCurrentUtcDate();
                    _timeSpanService.SelectedShift = _timeSpanService.TryGetCurrentShift();
                    Infrastructure.Root.Instance.UtcReplayTime = Infrastructure.Root.DemoTime;
                    Infrastructure.Root.Instance.TimeMode = TimeMode.Past;
                }), DispatcherPriority.ApplicationIdle);
            }
        }

        /// <summary>
        /// Registers the three pre-start editor factories with the master data editor region and
        /// then marks them as added. If registration throws, the flag stays false, so a later call
        /// can try again.
        /// </summary>
        private void AddPreStartViewsToMasterDataEditor()
        {
            _regionManager
                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<PreStartChecksEditorView>())
                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<PreStartCheckListsEditorView>())
                .RegisterViewWithRegion("PamsServer_MasterDataEditors",
                    () => _container.Resolve<PreStartCheckListRulesEditorView>());

            _isPreStartViewsAddedToMasterDataEditor = true;
        }

        /// <summary>
        /// Starts every controller this module owns. The first group below is resolved, started and
        /// not kept. The history poll controllers are all resolved and stored, but only some are
        /// started. The rest are again resolved, started and dropped.
        /// </summary>
        private void StartControllers()
        {
            // These controllers are started before the history poll controllers are resolved.
            _container.Resolve<ConnectionSettingsController>().Start();
            _container.Resolve<DevicesController>().Start();
            _container.Resolve<PamsServerSiteSettingsController>().Start();
            _container.Resolve<DashboardSettingsController>().Start();
            _container.Resolve<AuthenticationController>().Start();
            _container.Resolve<MasterDataPollController>().Start();
            _container.Resolve<LiveParametersPollController>().Start();
            _container.Resolve<LiveEventsPollController>().Start();
            _container.Resolve<LiveDefectReportsPollController>().Start();
            _container.Resolve<PushDataController>().Start();

            // These are top-level controllers that poll
            _positionHistoryPollController = _container.Resolve<PositionHistoryPollController>();
            // Every poll controller is resolved whatever its setting says, so each field is
            // non-null for Close even when that controller is never started.
            _eventsPollController = _container.Resolve<EventsPollController>();
            _timedStatusHistoryPollController = _container.Resolve<TimedStatusHistoryPollController>();
            _loadCycleHistoryPollController = _container.Resolve<LoadCycleHistoryPollController>();
            _loaderLoadCycleHistoryPollController = _container.Resolve<LoaderLoadCycleHistoryPollController>();
            _plantManagerCycleHistoryPollController = _container.Resolve<PlantManagerCycleHistoryPollController>();
            _serviceMeterHistoryPollController = _container.Resolve<ServiceMeterHistoryPollController>();
            _parameterHistoryPollController = _container.Resolve<ParameterHistoryPollController>();
            _dozerPushCycleHistoryPollController = _container.Resolve<DozerPushCycleHistoryPollController>();
            _defectReportHistoryPollController = _container.Resolve<DefectReportHistoryPollController>();
            _preStartResultHistoryPollController = _container.Resolve<PreStartResultHistoryPollController>();
            _machinePoseHistoryPollController = _container.Resolve<MachinePoseHistoryPollController>();

            // Each history poll controller starts only when its own user setting is on. The
            // settings are read once here, so changing one later does not start or stop a
            // controller in the code shown.
            if (Properties.Settings.Default.PollPositionHistory)
            {
                _positionHistoryPollController.Start();
            }

            if (Properties.Settings.Default.PollEvents)
            {
                _eventsPollController.Start();
            }

            if (Properties.Settings.Default.PollTimedStatusHistory)
            {
                _timedStatusHistoryPollController.Start();
            }

            if (Properties.Settings.Default.PollPlantManagerCycleHistory)
            {
                _plantManagerCycleHistoryPollController.Start();
            }

            if (Properties.Settings.Default.PollTruckLoadCycleHistory)
            {
                _loadCycleHistoryPollController.Start();
            }

            if (Properties.Settings.Default.PollLoaderLoadCycleHistory)
            {
                _loaderLoadCycleHistoryPollController.Start();
            }

            if (Properties.Settings.Default.PollServiceMeterHistory)
            {
                _serviceMeterHistoryPollController.Start();
            }

            if (Properties.Settings.Default.PollParameterHistory)
            {
                _parameterHistoryPollController.Start();
            }

            if (Properties.Settings.Default.PollDozerPushCycleHistory)
            {
                _dozerPushCycleHistoryPollController.Start();
            }

            // Started with no setting check, unlike most of the history poll controllers here.
            _defectReportHistoryPollController.Start();

            if (Properties.Settings.Default.PollPreStartResults)
            {
                _preStartResultHistoryPollController.Start();
            }

            // Also started without a setting check.
            _machinePoseHistoryPollController.Start();

            // These and the identify controllers below are resolved and started like the first
            // group, with no reference kept, so Close does not stop them.
            _container.Resolve<VersionsPollController>().Start();
            _container.Resolve<PamsServerUnitController>().Start();
            _container.Resolve<UnitIsActiveInTimeSpanController>().Start();
            _container.Resolve<PositionController>().Start();
            _container.Resolve<LivePositionController>().Start();

            // The four identify controllers start last in this method.
            _container.Resolve<PamsServerIdentifyEntityController>().Start();
            _container.Resolve<IdentifyDeviceByDescriptionController>().Start();
            _container.Resolve<IdentifyDeviceByIPAddressController>().Start();
            _container.Resolve<IdentifyGeofenceByNameController>().Start();
        }

        /// <summary>
        /// Binds the view's Visibility to the multibinding that VisibilityBinding builds from the
        /// given access-code key and returns the same view, so it can be used inline inside a
        /// region factory. A null or empty key leaves Visibility unbound and the view keeps its own
        /// setting. For example, "NavigatorEventsAccessCodes" is passed for two different
        /// navigators, which then share one visibility rule.
        /// </summary>
        public static UserControl GetViewWithBinding(UserControl view, string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                view.SetBinding(UIElement.VisibilityProperty, VisibilityBinding.GetMultiBinding(path));
            }

            return view;
        }

        /// <summary>
        /// Builds a Tools menu item. InputGestureText is only the shortcut text shown in the menu;
        /// the working shortcut comes from the matching KeyBinding in AddMainWindowKeyBindings, so
        /// both must be changed together.
        /// </summary>
        private static MenuItem GetMenuItem(string header, string gesture, ICommand command)
        {
            return new MenuItem
            {
                Header = header,
                InputGestureText = gesture,
                Command = command
            };
        }

        /// <summary>
        /// A property getter that builds a new Separator on every read. Its region factory
        /// therefore gets a fresh element each run, since a WPF element can have only one logical
        /// parent at a time.
        /// </summary>
        private static Separator ToolsSeperatorMenuItem
        {
            get
            {
                var separator = new Separator();
                // The separator hides or shows by the "DataAccessCodes" access key, through the
                // same VisibilityBinding multibinding that GetViewWithBinding uses for the
                // navigators.
                separator.SetBinding(UIElement.VisibilityProperty, VisibilityBinding.GetMultiBinding("DataAccessCodes"));

                return separator;
            }
        }
    }
}
