/*
 * Holds the shared map view and the latest error text as change-notifying properties. Each setter
 * compares the new value with the stored one and raises a notification only when they differ, so
 * assigning the same view or an equal string again raises nothing.
 */
using Esri.ArcGISRuntime.UI.Controls;
using Microsoft.Practices.Prism.ViewModel;

namespace valtaZo.Sylar.Modules.ArcGIS
{
    public class MapService : NotificationObject
    {
        private MapView _mainMapView;
        public MapView MainMapView
        {
            get { return _mainMapView; }
            set
            {
                if (value != _mainMapView)
                {
                    _mainMapView = value;
                    RaisePropertyChanged(nameof(MainMapView));
                }
            }
        }

        private string _lastErrorMessage;
        public string LastErrorMessage
        {
            get { return _lastErrorMessage; }
            set
            {
                // String inequality compares by value, so an equal string held in a different
                // instance counts as unchanged.
                if (value != _lastErrorMessage)
                {
                    _lastErrorMessage = value;
                    RaisePropertyChanged(nameof(LastErrorMessage));
                }
            }
        }
    }
}
