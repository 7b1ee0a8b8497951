using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;

using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

using valtaZo.Sylar.Modules.PAMS.DefectReporting.Dashboard;
using valtaZo.Sylar.Modules.PAMS.DefectReporting.Properties;
using valtaZo.Sylar.Modules.PAMS.DefectReporting.Resources;
using valtaZo.Sylar.Modules.PAMS.DefectReporting.Views;
using valtaZo.Sylar.Modules.PAMS.Server;

using System.Windows.Controls;
using System.Windows.Data;

namespace valtaZo.Sylar.Modules.PAMS.DefectReporting
{
    [ModuleAttribute(ModuleName = "valtaZo.Sylar.Modules.PAMS.DefectReporting")]
    [ModuleDependency("valtaZo.Sylar.Modules.PAMS.Server")]
    public class Module : IModule
    {
        private readonly IUnityContainer _container;
        private readonly IRegionManager _regionManager;
        private bool _isDefectViewsAddedToMasterDataEditor;

        public Module(IUnityContainer container, IRegionManager regionManager)
        {
            _container = container;
            _regionManager = regionManager;

            Settings.Default.PropertyChanged += Default_PropertyChanged;
        }

        private void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Settings.ShowDefectViewsOnMasterDataEditor)
                && Settings.Default.ShowDefectViewsOnMasterDataEditor
                && !_isDefectViewsAddedToMasterDataEditor
            )
            {
                AddDefectViewsToMasterDataEditor();
            }
        }

        private static void UpgradeSettings()
        {
            // 20.08 First version of settings, allows an upgrade of the settings in a future version as well.
            
            // If the settings need an upgrade, this will upgrade all settings items, and save them with the new changes
            Settings.Default.Upgrade();
        }

        /// <summary>This gets invoked by the Module manager when the user application is closing, as long as the dll is registered within the app</summary>
        private void Close()
        {
            Settings.Default.UpgradeRequired = false;
            try
            {
                Settings.Default.Save();
            }
            catch (Exception ex)
            {
                Trace.TraceError("Failed to save settings: {0}", ex);
            }
        }

        protected void RegisterViewsAndServices()
        {}

        /// <summary>
        /// Notification that this module is initialising ahead of can-load.
        /// This method should not take any dependencies on starting services or showing UI.
        /// It should be used once this module has been determined safe to use to provide UI - but there is
        /// no guarantee that the app is ready to take user input yet.
        /// </summary>
        public void Initialize()
        {
            if (Settings.Default.UpgradeRequired)
            {
                UpgradeSettings();
            }

            CloseCommand.RegisterCommand(new Microsoft.Practices.Prism.Commands.DelegateCommand(Close));

            // Import shared resources
            Application.Current.Resources.MergedDictionaries.Add(new DefectReportingResourceDictionary());

            // Register all services and views with the region manager
            RegisterViewsAndServices();

            _regionManager.RegisterViewWithRegion(ModuleRegionNames.DeviceHeadingRegion, () => _container.Resolve<DefectReportUnitHeadingView>())
                .RegisterViewWithRegion(ModuleRegionNames.DeviceMapHeadingRegion, () => _container.Resolve<DefectReportUnitHeadingView>())
                .RegisterViewWithRegion(RegionNames.UnitContextMenuRegion, () => _container.Resolve<AddDefectUnitContextMenuItem>())
                .RegisterViewWithRegion(RegionNames.NavigatorRegion, () => PamsServerModule.GetViewWithBinding(_container.Resolve<DefectReportNavigatorView>(), "NavigatorDefectReportsAccessCode"))
                .RegisterViewWithRegion(ModuleRegionNames.GeneralDashboardColumnRegion, () => _container.Resolve<DefectsCountColumn>())
                .RegisterViewWithRegion(ModuleRegionNames.GeneralDashboardTickerRegion, () => _container.Resolve<DefectTicker>())
                .RegisterViewWithRegion(ModuleRegionNames.DashboardSelectColumnMenuRegion, new Func<object>( () =>
                {
                    var binding = new Binding { Source = Properties.Settings.Default, Path = new PropertyPath(nameof(Settings.DashboardShowDefectsCountColumn)) };
                    var menuItem = new System.Windows.Controls.MenuItem { Header = "Defects Counts", IsCheckable = true };
                    menuItem.SetBinding(System.Windows.Controls.MenuItem.IsCheckedProperty, binding);
                    return menuItem;
                }))
                .RegisterViewWithRegion("PamsServer_DataEditors", () => _container.Resolve<DefectReportEditorView>());

            // Note: Adding VehicleDefectsEditorView & DefectReportActionTagsEditorView to the master data editors region 
            // is moved to event handler for settings for non-LAN clients that could possibly receive a master database sync after the app has started
            if (!Root.IsLanMode || Settings.Default.ShowDefectViewsOnMasterDataEditor)
            {
                if(!_isDefectViewsAddedToMasterDataEditor)
                {
                    AddDefectViewsToMasterDataEditor();
                }
            }
        }

        private void AddDefectViewsToMasterDataEditor()
        {
            _regionManager.RegisterViewWithRegion("PamsServer_MasterDataEditors", () => _container.Resolve<VehicleDefectsEditorView>())
                .RegisterViewWithRegion("PamsServer_MasterDataEditors", () => _container.Resolve<DefectReportActionTagsEditorView>());
            _isDefectViewsAddedToMasterDataEditor = true;
        }
    }
}
