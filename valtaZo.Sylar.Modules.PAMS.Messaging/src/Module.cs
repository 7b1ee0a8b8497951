/*
 * Sets up the messaging module when Prism loads it. Initialize runs in a fixed order: carry user
 * settings over from a previous version if flagged, hook settings saving to the close command,
 * merge resources, register the shared MessagingRoot, attach views to regions through factory
 * lambdas, and then start message-history polling. The UpgradeRequired flag is shared between
 * startup and Close: Close clears it and saves, so the upgrade runs only while a saved flag is
 * still true.
 */
using System;
using System.Windows;
using static valtaZo.Sylar.Infrastructure.Commands;
using valtaZo.Sylar.Modules.PAMS.Messaging.Resources;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Modules.PAMS.Server;
using valtaZo.Sylar.Modules.PAMS.Messaging.Views;
using System.Diagnostics;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Messaging
{
    [ModuleAttribute(ModuleName = "valtaZo.Sylar.Modules.PAMS.Messaging")]
    [ModuleDependency("valtaZo.Sylar.Modules.PAMS.Server")]
    public class Module : IModule
    {
        private readonly IUnityContainer _container;
        private readonly IRegionManager _regionManager;

        // Define your module class. The constructor will be called whenever the
        // class is created by Unity.
        public Module(IUnityContainer container, IRegionManager regionManager)
        {
            _container = container;
            _regionManager = regionManager;
        }

        /// <summary>
        /// ApplicationSettingsBase.Upgrade copies values saved by a previous application version
        /// into the current settings.
        /// </summary>
        private static void UpgradeSettings()
        {
            Properties.Settings.Default.Upgrade();
        }

        private void Close()
        {
            // The flag is cleared before saving so that the next start skips Upgrade; a failed
            // save is only traced, so closing is never stopped by it.
            Properties.Settings.Default.UpgradeRequired = false;
            try
            {
                Properties.Settings.Default.Save();
            }
            catch (Exception e)
            {
                Trace.TraceError("Failed to save settings: {0}", e);
            }
        }

        protected void RegisterViewsAndServices()
        {
            // Registering the instance makes every later Resolve of this type return the same
            // MessagingRoot object.
            this._container.RegisterInstance(MessagingRoot.Instance);
        }

        public void Initialize()
        {
            if (Properties.Settings.Default.UpgradeRequired)
            {
                UpgradeSettings();
            }

            // Ties Close to the shared close command so settings are saved whenever that command
            // runs.
            CloseCommand.RegisterCommand(new Microsoft.Practices.Prism.Commands.DelegateCommand(this.Close));

            // This is merged before any view is resolved, so view resource lookups can find the
            // module's dictionary.
            Application.Current.Resources.MergedDictionaries.Add(new MessagingResourceDictionary());

            RegisterViewsAndServices();

            //hookup view-region relationships       
            _regionManager.RegisterViewWithRegion(ModuleRegionNames.Diagnostics,
                () => _container.Resolve<OperatorMessageHistoryDiagnosticsView>());

            // The same heading view type serves both this region and the device map heading region
            // below.
            this._regionManager.RegisterViewWithRegion(ModuleRegionNames.DeviceHeadingRegion,
                () => _container.Resolve<MessageHistoryUnitHeadingView>());

            this._regionManager.RegisterViewWithRegion(ModuleRegionNames.DeviceMapHeadingRegion,
                () => _container.Resolve<MessageHistoryUnitHeadingView>());

            this._regionManager.RegisterViewWithRegion(RegionNames.UnitContextMenuRegion,
                () => _container.Resolve<SendMessageUnitContextMenuItem>());

            this._regionManager.RegisterViewWithRegion("PamsServer_MasterDataEditors",
                () => _container.Resolve<OperatorMessagesMasterDataEditorView>());
				
			// The navigator view is passed through GetViewWithBinding with the
			// "NavigatorMessagingAccessCode" key instead of being registered directly.
			this._regionManager.RegisterViewWithRegion(RegionNames.NavigatorRegion,
                () => PamsServerModule.GetViewWithBinding(_container.Resolve<MessageHistoryNavigatorView>(),"NavigatorMessagingAccessCode"));

            // Polling starts last, after MessagingRoot and the views are registered.
            OperatorMessageHistoryPollController pc = _container.Resolve<OperatorMessageHistoryPollController>();
            pc.Start();
        }
    }
}
