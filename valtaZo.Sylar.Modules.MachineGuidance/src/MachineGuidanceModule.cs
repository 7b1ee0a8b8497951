/*
 * Wires the machine guidance features into a Prism and Unity host. Initialize upgrades user
 * settings when flagged, hooks shutdown onto the shared close command, registers services, merges
 * resources, starts background controllers, and places views into named regions. A static command
 * opens one shared window and is enabled only while a settings flag allows it; any settings change
 * re-evaluates that. On close the settings are saved and the three poll controllers are stopped,
 * which relies on Initialize having resolved them first. Two small argument types carry a site
 * change and a loaded design file.
 */
using System;
using System.Windows;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;
using valtaZo.Sylar.Modules.MachineGuidance.Properties;
using valtaZo.Sylar.Modules.MachineGuidance.Resources;
using valtaZo.Sylar.Modules.MachineGuidance.Views;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    [Module(ModuleName = "valtaZo.Sylar.Modules.MachineGuidance")]
    public class MachineGuidanceModule : IModule
    {
        private readonly IUnityContainer _container;
        private readonly IRegionManager _regionManager;
        /// <summary>
        /// Holds the one open window across all instances; Closing sets it back to null so the next
        /// execute builds a new window.
        /// </summary>
        private static MachineGuidanceWindow _machineGuidanceModule;
        public static DelegateCommand ShowMachineGuidanceModuleCommand { get { return _showMachineGuidanceModuleCommand; } }
        /// <summary>
        /// Created once at type initialization and shared, so its enablement depends only on the
        /// static settings, not on any module instance.
        /// </summary>
        private static DelegateCommand _showMachineGuidanceModuleCommand =
            new DelegateCommand(ExecuteShowMachineGuidance, CanExecuteShowMachineGuidance);

        private DesignFilePollController _designFilePollController;
        private DevicePollController _devicePollController;
        private AssignmentsPollController _assignmentsPollController;

        public MachineGuidanceModule(IUnityContainer unityContainer, IRegionManager regionManager)
        {
            _container = unityContainer;
            _regionManager = regionManager;

            // Every settings property change raises CanExecuteChanged, so the menu item enables or
            // disables as IsMachineGuidanceEnabled changes.
            Settings.Default.PropertyChanged += Properties_Settings_Default_PropertyChanged;
        }

        private void Properties_Settings_Default_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            ShowMachineGuidanceModuleCommand.RaiseCanExecuteChanged();
        }

        private static void UpgradeSettings()
        {
            Settings.Default.Upgrade();
        }

        public void Initialize()
        {
            // Upgrade pulls values from a previous application version's stored settings; Close
            // clears the flag and saves it, so this runs again only while the stored flag is still
            // true.
            if (Settings.Default.UpgradeRequired)
            {
                UpgradeSettings();
            }

            // Close dereferences the poll controllers assigned in StartControllers, so it assumes
            // Initialize got at least that far.
            CloseCommand.RegisterCommand(new DelegateCommand(Close));

            // Services are registered before controllers start and before views are placed,
            // because both resolve those types from the container.
            RegisterViewsAndServices();
            // Merged into the application resources so the module's resources are available to the
            // windows and views created afterwards.
            Application.Current.Resources.MergedDictionaries.Add(new MachineGuidanceResourceDictionary());
            StartControllers();

            // register ToolMenuRegion
            _regionManager.RegisterViewWithRegion(RegionNames.ToolsMenuRegion, () =>
            {
                // Bound to the static command, so the item is greyed out whenever the settings
                // flag is false.
                var menuItemProjectFileTransferTool = new System.Windows.Controls.MenuItem { Header = "Project File Transfer Tool...", Command = ShowMachineGuidanceModuleCommand};

                return menuItemProjectFileTransferTool;
            });

            // register DesignProjectImporterRegion
            _regionManager.RegisterViewWithRegion("DesignProjectImporterRegion", () => _container.Resolve<AddProjectControl>());

            // register DesignProjectManagerRegion
            _regionManager.RegisterViewWithRegion("DesignProjectManagerRegion", () => _container.Resolve<ManageProjectControl>());

            // register AssignmentManagerRegion
            _regionManager.RegisterViewWithRegion("AssignmentManagerRegion", () => _container.Resolve<ManageAssignmentsControl>());

            // register SettingsRegion
            _regionManager.RegisterViewWithRegion(RegionNames.SettingsRegion,
                () => _container.Resolve<FileServerSettingsViewModel>().View
            );

            // register ProjectAssignmentViewRegion
            _regionManager.RegisterViewWithRegion("ProjectAssignmentViewRegion",
                () => _container.Resolve<ManageAssignmentsByProjectsView>()
            );
          
            // register MachineAssignmentViewRegion
            _regionManager.RegisterViewWithRegion("MachineAssignmentViewRegion",
                () => _container.Resolve<ManageAssignmentsByMachinesView>()
            );

            // register PreferencesRegion
            _regionManager.RegisterViewWithRegion(RegionNames.PreferencesRegion,
                () => _container.Resolve<FileServerPreferencesView>()
            );

            // register UnitHeadingRegion
            _regionManager.RegisterViewWithRegion(RegionNames.UnitHeadingRegion,
                () => _container.Resolve<MachineGuidanceUnitHeadingView>()
            );

            // register DiagnosticsRegion
            _regionManager.RegisterViewWithRegion(RegionNames.DiagnosticsRegion,
                () => _container.Resolve<MachineGuidanceDiagnosticsView>()
            );

            // register NavigatorRegion
            _regionManager.RegisterViewWithRegion(RegionNames.NavigatorRegion,
                () => _container.Resolve<DesignFileNavigatorView>()
            );

            // register MapOverlayRegion
            _regionManager.RegisterViewWithRegion(RegionNames.MapOverlayRegion,
                () => new LazyMapOverlayControl(() => _container.Resolve<TinMapOverlayView3D>(), "Design TIN surfaces", "25", false)
            );

            // register MapOverlayRegion
            _regionManager.RegisterViewWithRegion(RegionNames.MapOverlayRegion,
                () => new LazyMapOverlayControl(() => _container.Resolve<DesignFileMapOverlayView>(), "Design linework", "27", false)
            );
        }

        void Close()
        {
            // The flag is cleared before saving so the next start skips Upgrade; a save failure is
            // only traced, so shutdown continues and the controllers are still stopped.
            Settings.Default.UpgradeRequired = false;
            try
            {
                Settings.Default.Save();
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError("Failed to save settings: {0}", e);
            }

            _designFilePollController.Stop();
            _devicePollController.Stop();
            _assignmentsPollController.Stop();
        }

        protected void RegisterViewsAndServices()
        {
            // Model, the client and the elevation service are container-controlled, so every
            // resolve returns the same instance; the settings view and scheduler have no lifetime
            // manager and are created anew per resolve.
            _container.RegisterType<Model>(new ContainerControlledLifetimeManager())
                .RegisterType<IFileServerSettingsView, FileServerSettings>()
                .RegisterType<ISchedulerService, DispatcherSchedulerService>()
                .RegisterType<IMachineGuidanceClient, MachineGuidanceClient>(new ContainerControlledLifetimeManager())
                .RegisterType<IElevationService, ElevationService>(new ContainerControlledLifetimeManager());
        }

        private static bool CanExecuteShowMachineGuidance()
        {
            return Settings.Default.IsMachineGuidanceEnabled;
        }


        private static void ExecuteShowMachineGuidance()
        {
            // A null field means no window is open: one is created and its Closing event hooked;
            // otherwise the existing window is brought to the front. The Show after the branches
            // runs in both cases.
            if (_machineGuidanceModule == null)
            {
                _machineGuidanceModule = ServiceLocator.Current.GetInstance<MachineGuidanceWindow>();
                _machineGuidanceModule.Closing += MachineGuidance_Closing;
                _machineGuidanceModule.Show();
            }
            else
            {
                _machineGuidanceModule.Activate();
            }
            _machineGuidanceModule.Show();
        }

        static void MachineGuidance_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _machineGuidanceModule = null;
        }

        private void StartControllers()
        {
            // Only the three poll controllers are kept in fields, since Close must stop them; the
            // other controllers are started here and not referenced again in this file.
            _container.Resolve<FileServerConnectionStringController>().Start();
            _designFilePollController = _container.Resolve<DesignFilePollController>();
            _devicePollController = _container.Resolve<DevicePollController>();
            _assignmentsPollController = _container.Resolve<AssignmentsPollController>();

            _container.Resolve<FileServerSiteSettingsController>().Start();
            _designFilePollController.Start();
            _devicePollController.Start();
            _assignmentsPollController.Start();
            _container.Resolve<UnitIsActiveInTimeSpanController>().Start();
        }
    }

    /// <summary>
    /// Does not derive from EventArgs; it holds the site value before and after a change.
    /// </summary>
    public class SiteSettingsChangedEventArgs
    {
        public string OldSite { get; set; }
        public string NewSite { get; set; }
    }

    /// <summary>
    /// Carries the design file that was loaded to event subscribers.
    /// </summary>
    public class DesignFileLoadedEventArgs : EventArgs
    {
        public DesignFile DesignFile { get; set; }
    }
}
