/*
 * A window that attaches the shared Prism region manager to itself so the regions declared in its
 * XAML register with it. It closes itself when Root.Instance announces an active site change. On
 * close it detaches the region manager, updates regions and drops the event subscription.
 * Hyperlinks in the window open their URI through the shell.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;

using valtaZo.Sylar.Infrastructure;

using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Interaction logic for MasterDataEditorWindow.xaml
    /// </summary>
    partial class MasterDataEditorWindow : Window
    {
        private readonly IUnityContainer _container;
        private readonly IEventAggregator _eventAggregator;
        private readonly IRegionManager _regionManager;
        private readonly ServerRoot _serverRoot;

        public MasterDataEditorWindow(
            IUnityContainer container,
            IEventAggregator eventAggregator,
            IRegionManager regionManager,
            ServerRoot serverRoot)
        {
            _container       = container;
            _eventAggregator = eventAggregator;
            _regionManager   = regionManager;
            _serverRoot      = serverRoot;
            
            InitializeComponent();

            // Set after InitializeComponent so the regions declared in the XAML are already in the
            // tree.
            RegionManager.SetRegionManager(this, regionManager);
        }
        
        #region Event handling methods

        private void RegisterEventHandlers()
        {
            Root.Instance.ActiveSiteChanging += Instance_ActiveSiteChanging;
        }

        private void UnregisterEventHandlers()
        {
            Root.Instance.ActiveSiteChanging -= Instance_ActiveSiteChanging;
        }
        
        #endregion

        #region Overridden methods

        protected override void OnInitialized(System.EventArgs e)
        {
            base.OnInitialized(e);

            // Subscribed once the window is initialized and removed again in OnClosed.
            RegisterEventHandlers();
        }

        protected override void OnClosed(System.EventArgs e)
        {
            // Clears the attached manager and lets Prism reprocess regions so this window's
            // regions stop being served by the shared manager.
            RegionManager.SetRegionManager(this, null);
            RegionManager.UpdateRegions();

            // The subscription on Root.Instance holds a reference to this window, so it is removed
            // here.
            UnregisterEventHandlers();

            base.OnClosed(e);
        }

        /// <summary>
        /// Closes before the site switch completes.
        /// </summary>
        private void Instance_ActiveSiteChanging(object sender, ActiveSiteChangingEventArgs e)
        {
            Close();
        }

        #endregion
        
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Hands the URI string to the shell, which opens it with the default handler.
            Process.Start(e.Uri.ToString());
        }
    }
}
