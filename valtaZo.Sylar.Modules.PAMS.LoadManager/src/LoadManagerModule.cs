/*
 * Prism module that loads after the PAMS server module and wires load-cycle features into the
 * shell. Initialize first migrates user settings when they are flagged for upgrade. It then hooks
 * a settings save into the shared close command and merges this module's resource dictionary into
 * the application. Next it registers view factories with named regions and starts the identify
 * controller. The views are resolved from the Unity container by delegates that the region manager
 * calls when it fills each region.
 */
using System;
using System.Windows;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;
using valtaZo.Sylar.Modules.PAMS.LoadManager.Resources;
using valtaZo.Sylar.Modules.PAMS.LoadManager.Views;
using valtaZo.Sylar.Modules.PAMS.Server;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
namespace valtaZo.Sylar.Modules.PAMS.LoadManager
{
  [Microsoft.Practices.Prism.Modularity.Module(ModuleName="valtaZo.Sylar.Modules.PAMS.LoadManager")]
  [Microsoft.Practices.Prism.Modularity.ModuleDependency("valtaZo.Sylar.Modules.PAMS.Server")]
  public class LoadManagerModule : IModule
  {
    private readonly IUnityContainer _container;
    private readonly IRegionManager _regionManager;

    public LoadManagerModule(IUnityContainer container, IRegionManager regionManager)
    {
      _container = container;
      _regionManager = regionManager;
    }

    /// <summary>
    /// Copies settings saved by an earlier application version into the current settings;
    /// Initialize calls it only while UpgradeRequired is true.
    /// </summary>
    static void UpgradeSettings()
    {
      Properties.Settings.Default.Upgrade();
    }

    /// <summary>
    /// Runs through the shared CloseCommand. It clears UpgradeRequired before saving so the next
    /// start skips the upgrade. A failed save is traced instead of thrown, so the close command
    /// does not fail because of settings.
    /// </summary>
    void Close()
    {
      Properties.Settings.Default.UpgradeRequired = false;
      try
      {
        Properties.Settings.Default.Save();
      }
      catch (Exception e)
      {
        System.Diagnostics.Trace.TraceError("Failed to save settings: {0}", e);
      }
    }
    protected void RegisterViewsAndServices()
    {
    }

    public void Initialize()
    {
      if (Properties.Settings.Default.UpgradeRequired == true)
      {
        UpgradeSettings();
      }

      CloseCommand.RegisterCommand(new DelegateCommand(Close));

      // Adding the dictionary to the application's merged dictionaries makes its resources visible
      // to every view, not only this module's.
      Application.Current.Resources.MergedDictionaries.Add(new LoadManagerResourceDictionary());
      RegisterViewsAndServices();

      // Three regions receive two views each: DeviceMapHeadingRegion, DeviceHeadingRegion and
      // UnitTimelineSummaryRegion. Each lambda resolves its view from the container only when the
      // region manager invokes it.
      _regionManager.RegisterViewWithRegion(ModuleRegionNames.Diagnostics, () => { return _container.Resolve<LoadCycleHistoryTableView> (); })
                    .RegisterViewWithRegion(ModuleRegionNames.DeviceMapHeadingRegion, () => { return _container.Resolve<UnitHeadingView>(); })
                    .RegisterViewWithRegion(ModuleRegionNames.DeviceHeadingRegion, () => { return _container.Resolve<LoadCycleHistoryUnitHeadingView>(); })
                    .RegisterViewWithRegion(ModuleRegionNames.DeviceMapHeadingRegion, () => { return _container.Resolve<LoadCycleHistoryUnitHeadingView>(); })
                    .RegisterViewWithRegion(RegionNames.UnitMapModelTrayRegion, () => { return _container.Resolve<UnitMapModelTrayView>(); })
                    .RegisterViewWithRegion(ModuleRegionNames.DeviceHeadingRegion, () => { return _container.Resolve<UnitHeadingView>(); })
                    .RegisterViewWithRegion(ModuleRegionNames.DeviceTimelineRegion, () => { return _container.Resolve<LoaderLoadCycleTimelineView>(); })
                    .RegisterViewWithRegion(ModuleRegionNames.DeviceTimelineBackgroundRegion, () => { return _container.Resolve<TruckLoadCycleTimelineView>(); })
                    .RegisterViewWithRegion(RegionNames.UnitTimelineSummaryRegion, () => { return _container.Resolve<TruckLoadCyclesUnitTimelineSummaryView>(); })
                    .RegisterViewWithRegion(RegionNames.UnitTimelineSummaryRegion, () => { return _container.Resolve<LoaderLoadCyclesUnitTimelineSummaryView>(); })
                    .RegisterViewWithRegion(RegionNames.NavigatorRegion, () => { return _container.Resolve<CircuitsNavigatorView>(); })
                    .RegisterViewWithRegion(RegionNames.MapOverlayRegion, () =>
                    {
                      // Passes a factory instead of a resolved view, which leaves the timing of
                      // LoadCycleHistoryMapOverlayView's creation to LazyMapOverlayControl.
                      return new LazyMapOverlayControl(
                        new Func<object>(() =>
                        {
                          return _container.Resolve<LoadCycleHistoryMapOverlayView>();
                        }), "Load cycles", "40", true);
                    })
                    .RegisterViewWithRegion(RegionNames.TimelineSummaryRegion, () => { return _container.Resolve<TruckLoadCycleSummaryView>(); })
                    .RegisterViewWithRegion(RegionNames.MapSummaryRegion, () => { return _container.Resolve<LoadCycleHistoryStatsView>(); })
                    .RegisterViewWithRegion("PamsServer_DataEditors", () => { return _container.Resolve<LoadCycleHistoryEditorView>(); });
      // Started last, after the views are registered. Its event subscription holds a strong
      // reference to the controller, so no field here needs to keep it.
      _container.Resolve<LoadManagerIdentifyLocationController>().Start();
    }
  }
}
