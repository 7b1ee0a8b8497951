/*
 * Manages floating map windows: each one is resolved from the Unity container, optionally restored
 * from a MapToolWindowSettings snapshot, shown, and tracked in a list until it closes.
 * ReopenMapToolWindows replays the snapshots stored in Settings.Default.OpenMapToolWindows.
 * CloseMapToolWindows rebuilds that collection from every tracked window and then closes each one.
 * Window_Closed keeps the list limited to windows that are still open, so windows the user already
 * closed are not saved.
 */
using System;
using System.Collections.Generic;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Views;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using System.Diagnostics;
using valtaZo.Sylar.Properties;

namespace valtaZo.Sylar
{
    internal class MapToolWindowsService
    {
        private readonly IUnityContainer _container;
        private readonly ICoordinateTransformService _coordinateTransformService;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Holds windows opened here that have not closed yet; Window_Closed removes entries, and
        /// CloseMapToolWindows reads them to build snapshots.
        /// </summary>
        private readonly List<MapWindow> _mapToolWindows = new List<MapWindow>();

        public MapToolWindowsService(IUnityContainer container, ICoordinateTransformService coordinateTransformService, IEventAggregator eventAggregator)
        {
            _container = container;
            _coordinateTransformService = coordinateTransformService;
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// A null settings value opens a window with its default size, view and map. Exceptions are
        /// traced as warnings instead of thrown, so one bad saved entry does not stop
        /// ReopenMapToolWindows from opening the rest.
        /// </summary>
        private void OpenMapToolWindow(MapToolWindowSettings settings)
        {
            try
            {
                _eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this, "Opening floating map tool", GetType().FullName, IssueLevel.Information));
                var mapToolWindow = _container.Resolve<MapWindow>();

                if (settings != null)
                {
                    // first set restore bounds, then window state
                    mapToolWindow.Left = settings.RestoreBounds.X;
                    mapToolWindow.Top = settings.RestoreBounds.Y;
                    mapToolWindow.Width = settings.RestoreBounds.Width;
                    mapToolWindow.Height = settings.RestoreBounds.Height;
                    // set current view settings
                    mapToolWindow.IsMinimapPanelVisible = settings.IsMinimapPanelVisible;
                    // WindowState is set after the bounds so that a maximized window returns to
                    // the saved bounds when it is restored.
                    mapToolWindow.WindowState = settings.WindowState;

                    // set map to same view as main window
                    mapToolWindow.Map.Srs = _coordinateTransformService.GetSpatialReferenceSystem(settings.Srid);
                    mapToolWindow.Map.ViewState = settings.ViewState;
                    mapToolWindow.Map.OverlaySettings = settings.OverlaySettings;
                    mapToolWindow.Map.IsBaseMapVisible = settings.IsBaseMapVisible;
                }

                _mapToolWindows.Add(mapToolWindow);
                mapToolWindow.Closed += Window_Closed;
                mapToolWindow.Show();
                // With null settings the null-conditional yields null and the coalesce turns it
                // into false, so a new window does not start full screen.
                mapToolWindow.IsFullScreen = (settings?.IsFullScreen) ?? false;
            }
            catch (Exception e)
            {
                Trace.TraceWarning("Failed to open floating map tool: " + e.ToString());
            }
        }

        public void OpenMapToolWindow()
        {
            OpenMapToolWindow(null);
        }

        public void ReopenMapToolWindows()
        {
            // reopen all map tool windows that were open when app
            //  was last closed
            if (Settings.Default.OpenMapToolWindows != null)
            {
                // Each stored snapshot opens one window, in stored order; an empty collection
                // opens none.
                foreach (var settings in Settings.Default.OpenMapToolWindows)
                {
                    OpenMapToolWindow(settings);
                }
            }            
        }

        /// <summary>
        /// Replacing the collection first means the saved list holds exactly the windows open at
        /// this call; with none open, it ends up empty.
        /// </summary>
        public void CloseMapToolWindows()
        {
            // clear settings to rebuild
            Settings.Default.OpenMapToolWindows = new MapToolWindowSettingsCollection();

            // close all map tool windows and save settings
            foreach (var mapToolWindow in _mapToolWindows)
            {
                // RestoreBounds is saved rather than the current bounds, so a maximized window
                // keeps its normal-size position.
                var settings = new MapToolWindowSettings()
                {
                    IsFullScreen = mapToolWindow.IsFullScreen,
                    IsMinimapPanelVisible = mapToolWindow.IsMinimapPanelVisible,
                    Srid = mapToolWindow.Map.Srs.Srid,
                    ViewState = mapToolWindow.Map.ViewState,
                    OverlaySettings = mapToolWindow.Map.OverlaySettings,
                    IsBaseMapVisible = mapToolWindow.Map.IsBaseMapVisible,
                    RestoreBounds = mapToolWindow.RestoreBounds,
                    WindowState = mapToolWindow.WindowState
                };

                // add setting to collection and then close window
                Settings.Default.OpenMapToolWindows.Add(settings);

                // Unhooking first stops Window_Closed from removing this window from
                // _mapToolWindows while the foreach enumerates the list, which would throw.
                mapToolWindow.Closed -= Window_Closed;
                mapToolWindow.Close();
            }
        }

        /// <summary>
        /// Removes the closed window so later snapshots skip it; a sender that is not a MapWindow
        /// becomes null and nothing is removed.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            var mapWindow = sender as MapWindow;
            _mapToolWindows.Remove(mapWindow);
        }
    }
}
