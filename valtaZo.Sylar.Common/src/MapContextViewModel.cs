/*
 * Base view model exposing a Map, taken either once from the view or from a region context object
 * whose changes it follows. Subclasses can hook OnMapChanging, which sees the old and new maps
 * before the switch, and OnMapChanged, which runs after the field is set and before
 * PropertyChanged is raised. ViewUnloaded stops following the context but keeps the current map.
 */
namespace valtaZo.Sylar.Common
{
    using System.ComponentModel;
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.ViewModel;
    using valtaZo.Sylar.Infrastructure;

    public class MapContextViewModel : NotificationObject
    {
        private ObservableObject<object> _mapRegionContext;

        private Map _map;

        private void RegisterEventHandlers()
        {
            if (_mapRegionContext != null)
            {
                _mapRegionContext.PropertyChanged += _mapRegionContext_PropertyChanged;
            }
        }

        private void UnregisterEventHandlers()
        {
            if (_mapRegionContext != null)
            {
                _mapRegionContext.PropertyChanged -= _mapRegionContext_PropertyChanged;
            }
        }

        protected virtual void OnMapChanging(Map oldMap, Map newMap)
        {
        }

        protected virtual void OnMapChanged()
        {
        }

        public virtual void ViewLoaded(ObservableObject<object> mapRegionContext)
        {
            _mapRegionContext = mapRegionContext;
            RegisterEventHandlers();

            // A context value that is not a Map sets Map to null.
            Map = mapRegionContext.Value as Map;
        }

        public virtual void ViewLoaded(Map map)
        {
            Map = map;
            // This subscribes only if a context was stored by an earlier ViewLoaded call.
            RegisterEventHandlers();
        }

        public virtual void ViewUnloaded()
        {
            UnregisterEventHandlers();
        }

        private void _mapRegionContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on the context, whatever its name, re-reads the value.
            Map = _mapRegionContext.Value as Map;
        }

        public Map Map
        {
            get { return _map; }
            private set
            {
                if (value != _map)
                {
                    OnMapChanging(_map, value);
                    _map = value;
                    OnMapChanged();
                    RaisePropertyChanged("Map");
                }
            }
        }
    }
}
