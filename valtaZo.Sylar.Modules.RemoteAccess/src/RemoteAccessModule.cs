/*
 * Sets up the remote access module. It registers four command-line protocols, merges the module's
 * resources into the application, and starts the site controller as a single container-held
 * instance. It then places the module's views in the unit heading, unit map heading and settings
 * regions.
 */
using System.Windows;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.RemoteAccess.Resources;
using valtaZo.Sylar.Modules.RemoteAccess.Views;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.RemoteAccess
{
    [Module(ModuleName = "valtaZo.Sylar.Modules.RemoteAccess")]
    public sealed class RemoteAccessModule : IModule
    {
        private readonly IUnityContainer _container;
        private readonly IRegionManager _regionManager;

        public RemoteAccessModule(IUnityContainer container, IRegionManager regionManager)
        {
            _container = container;
            _regionManager = regionManager;
        }

        public void Initialize()
        {
            // Named, so that ResolveAll returns them.
            RegisterProtocol(new CommandLineProtocol("SSH", 22, "putty.exe", "-ssh {user}@{host} -P {port} -pw {password}"));
            // The placeholders are replaced in Connect. For example, host srv and port 23 give
            // "-telnet srv -P 23".
            RegisterProtocol(new CommandLineProtocol("Telnet", 23, "putty.exe", "-telnet {host} -P {port}"));
            // With host srv and port 5900 the arguments become "srv::5900".
            RegisterProtocol(new CommandLineProtocol("VNC", 5900, "vncviewer.exe", "{host}::{port}"));
            // With host srv and port 3389 the arguments become "/v:srv:3389".
            RegisterProtocol(new CommandLineProtocol("RDP", 3389, "mstsc.exe", "/v:{host}:{port}"));

            Application.Current.Resources.MergedDictionaries.Add(new RemoteAccessResourceDictionary());

            // The container-controlled lifetime makes every Resolve return the same controller,
            // and the next line starts it.
            _container.RegisterType<RemoteAccessController>(new ContainerControlledLifetimeManager());
            _container.Resolve<RemoteAccessController>().Start();

            _regionManager.RegisterViewWithRegion(RegionNames.UnitHeadingRegion, () => _container.Resolve<RemoteAccessUnitHeadingView>());
            _regionManager.RegisterViewWithRegion(RegionNames.UnitMapHeadingRegion, () => _container.Resolve<RemoteAccessUnitMapHeadingView>());
            _regionManager.RegisterViewWithRegion(RegionNames.SettingsRegion, () => _container.Resolve<RemoteAccessSettingsView>());
        }

        /// <summary>
        /// The ProtocolName is the registration name, which is the name RemoteAccessCommands
        /// matches against an entry's Protocol. A second protocol with the same name would replace
        /// the first registration.
        /// </summary>
        private void RegisterProtocol(IRemoteAccessProtocol protocol)
        {
            _container.RegisterInstance(protocol.ProtocolName, protocol);
        }
    }
}
