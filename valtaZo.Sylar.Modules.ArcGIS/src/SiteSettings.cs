/*
 * Describes one site's map setup: the layer settings it inherits for the site's own service, a
 * list of further layers, and switches for the base map and the background. The switches raise
 * change notifications only when their value actually changes.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace valtaZo.Sylar.Modules.ArcGIS
{
    [System.Serializable]
    public class SiteSettings : LayerSettings
    {
        /// <summary>
        /// The collection object is fixed for the lifetime of the settings and starts empty; only
        /// its contents change.
        /// </summary>
        public ObservableCollection<LayerSettings> Layers { get; } = new ObservableCollection<LayerSettings>();

        private bool _isBaseMapLayerEnabled;

        public bool IsBaseMapLayerEnabled
        {
            get { return _isBaseMapLayerEnabled; }
            set
            {
                if (value != _isBaseMapLayerEnabled)
                {
                    _isBaseMapLayerEnabled = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsBaseMapLayerEnabled)));
                }
            }
        }

        /// <summary>
        /// Starts as true, so new settings have a transparent background unless it is switched off.
        /// </summary>
        private bool _isMapBackgroundTransparent = true;

        public bool IsMapBackgroundTransparent
        {
            get { return _isMapBackgroundTransparent; }
            set
            {
                if (value != _isMapBackgroundTransparent)
                {
                    _isMapBackgroundTransparent = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsMapBackgroundTransparent)));
                }
            }
        }
    }
}
