/*
 * Hosts a map overlay view that a factory creates only while the overlay is enabled and a map is
 * known; the view is dropped again when the overlay is disabled. The map comes from the Prism
 * region context on first load. On each context change, UpdateMap finds this overlay's entry in
 * the map's OverlaySettings, creating it if needed, and loads IsEnabled from it. Later Settings
 * changes are written back into that entry as XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Common
{
    /// <summary>
    /// A map overlay that is made only while it is enabled. Whether it is enabled is kept per map, under
    /// the overlay's name in Map.OverlaySettings; the overlay view gets the map as its region context.
    /// </summary>
    public class LazyMapOverlayControl : ContentControl, IProvideSortHint, IProvideHeader
    {
        private readonly Func<object> _createView;
        private readonly bool _enabledByDefault;
        /// <summary>
        /// Taken once on first load; its Value is read as the Map.
        /// </summary>
        private ObservableObject<object> _context;
        /// <summary>
        /// The current map's stored entry for this overlay, or null when no map is known.
        /// </summary>
        private MapOverlaySettings _savedSettings;

        public LazyMapOverlayControl(Func<object> createView, string header, string sortHint, bool enabledByDefault)
        {
            _createView = createView;
            _enabledByDefault = enabledByDefault;
            HeaderInfo = header;
            SortHint = sortHint;
            Settings = new LazyMapOverlaySettings { Name = header, IsEnabled = enabledByDefault };
            Settings.PropertyChanged += (s, e) =>
            {
                if (_savedSettings != null)
                    _savedSettings.InnerXml = Settings.DoGetInnerXml();
                UpdateView();
            };
            Loaded += LazyMapOverlayControl_Loaded;
        }

        public object HeaderInfo { get; }

        public string SortHint { get; }

        public LazyMapOverlaySettings Settings { get; }

        private Map Map => _context?.Value as Map;

        private void LazyMapOverlayControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (_context != null)
                return;
            // The guard above limits this to the first load, so a reload adds no second context
            // handler.
            _context = RegionContext.GetObservableContext(this);
            _context.PropertyChanged += (s, a) => UpdateMap();
            UpdateMap();
        }

        private void UpdateMap()
        {
            // Cleared first so the IsEnabled writes below, which raise Settings.PropertyChanged,
            // are not copied into the previous map's entry.
            _savedSettings = null;
            var map = Map;
            if (map != null)
            {
                if (map.OverlaySettings == null)
                    map.OverlaySettings = new List<MapOverlaySettings>();
                // Entries are matched by Name, which is the header.
                var saved = map.OverlaySettings.FirstOrDefault(s => s.Name == Settings.Name);
                if (saved == null)
                {
                    // A map without an entry starts from the default rather than from the previous
                    // map's state, and the new entry stores that default.
                    Settings.IsEnabled = _enabledByDefault;
                    map.OverlaySettings.Add(saved = new MapOverlaySettings { Name = Settings.Name, InnerXml = Settings.DoGetInnerXml() });
                }
                else
                {
                    var savedLazySettings = new LazyMapOverlaySettings();
                    savedLazySettings.DoParseInnerXml(saved.InnerXml);
                    Settings.IsEnabled = savedLazySettings.IsEnabled;
                }
                _savedSettings = saved;
            }
            // An existing view is given the new map instead of being rebuilt.
            if (Content is DependencyObject view)
                RegionContext.GetObservableContext(view).Value = map;
            UpdateView();
        }

        private void UpdateView()
        {
            if (!Settings.IsEnabled)
            {
                Content = null;
            }
            else if (Content == null && Map != null)
            {
                var view = _createView();
                if (view is DependencyObject dependencyObject)
                    RegionContext.GetObservableContext(dependencyObject).Value = Map;
                Content = view;
            }
        }
    }
}
