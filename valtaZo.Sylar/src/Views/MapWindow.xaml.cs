/*
 * Hosts a Map in a window with two regions, a main map view and a minimap, which share the same
 * Map instance as their region context. Each region is given a fresh GUID name, so several such
 * windows can use one region manager without name clashes. Full screen is toggled by F11 or a menu
 * item. The previous window style and state are saved and restored, and IsFullScreenChanged is
 * raised after every toggle.
 */
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using System;
using System.Windows;
using System.Windows.Input;

namespace valtaZo.Sylar.Views
{
	internal partial class MapWindow : Window
    {
        #region private fields

        private readonly Map _map = new Map();
        private bool _isFullScreen;
        private WindowStyle _lastWindowStyle;
        private WindowState _lastWindowState;

        #endregion

        #region Public Constructors

        public MapWindow(IUnityContainer container, IRegionManager regionManager, Microsoft.Practices.Prism.Events.IEventAggregator eventAggregator)
		{
			// The region manager is attached to the window so that regions named on its child
			// controls are registered with it.
			RegionManager.SetRegionManager(this, regionManager);
            this.InitializeComponent();

			// A new GUID per window keeps region names unique. The region is looked up by this
			// name right after it is assigned.
			string regionName = Guid.NewGuid().ToString();
	        RegionManager.SetRegionName(_mapRegionControl, regionName);
            IRegion mapRegion = regionManager.Regions[regionName];
            mapRegion.Context = _map;

            // Add the map view to the region. Remember to set the map to the view model before.
            MapView mapView = container.Resolve<MapView>();
	        mapView.Model.Map = _map;
            mapRegion.Add(mapView, null, true);

            string minimapRegionName = Guid.NewGuid().ToString();
            RegionManager.SetRegionName(_minimapRegionControl, minimapRegionName);
            IRegion minimapRegion = regionManager.Regions[minimapRegionName];
            minimapRegion.Context = _map;

            // The minimap view receives the map only through the region context, unlike the main
            // view.
            var minimapView = container.Resolve<MinimapView>();
	        minimapRegion.Add(minimapView, null, true);
        }

        #endregion

        #region Public Properties

        public Map Map => _map;

	    public bool IsFullScreen
	    {
		    get { return _isFullScreen; }
		    set
		    {
			    // Setting the current value does nothing and raises no event.
			    if ( value!=_isFullScreen )
					ToggleFullScreen();
		    }
	    }

	    public bool IsMinimapPanelVisible
	    {
		    get { return _minimapPanelMenuItem.IsChecked; }
		    set { _minimapPanelMenuItem.IsChecked=value; }
	    }

	    #endregion

        #region Private Methods

	    private void ToggleFullScreen()
        {
	        _isFullScreen = !_isFullScreen;

			if ( _isFullScreen)
			{
				// Saves the style and state so that leaving full screen can restore them.
				_lastWindowStyle=WindowStyle;
				_lastWindowState=WindowState;
                WindowStyle = WindowStyle.None;
                WindowState = WindowState.Normal;
                // Going to Normal and then Maximized forces a real state change even when the
                // window was already maximized, so it maximizes again with no border and covers
                // the whole screen.
                WindowState = WindowState.Maximized;
	        }
	        else
	        {
				WindowStyle=_lastWindowStyle;
		        WindowState=_lastWindowState;
	        }

	        this.OnFullScreenChanged(EventArgs.Empty);
        }

        #endregion

        #region Event Handlers

        protected virtual void OnFullScreenChanged(EventArgs e)
        {
	        this.IsFullScreenChanged?.Invoke( this, e );
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
	        base.OnKeyUp( e );

	        // F11 toggles full screen on key release.
	        if ( e.Key==Key.F11 )
		        this.ToggleFullScreen();
        }

        protected override void OnClosed(EventArgs e)
        {
            // Detaches the region manager when the window closes, so it no longer links to this
            // window's regions.
            RegionManager.SetRegionManager(this, null);

            base.OnClosed(e);
        }

        #endregion

        #region Menu handlers

        private void fullScreenMenuItem_Click(object sender, RoutedEventArgs e)
        {
			this.ToggleFullScreen();
        }

        private void closeMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion

        #region Public Events

        public event EventHandler IsFullScreenChanged;

        #endregion
    }
}
