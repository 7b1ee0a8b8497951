/*
 * Holds one ticker's entities in a collection that can be replaced.
 */
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards
{
    public class TickerViewModel : NotificationObject
    {
        private ObservableCollection<EntityBase> _activeEntities = new ObservableCollection<EntityBase>();
        public ObservableCollection<EntityBase> ActiveEntities
        {
            get { return _activeEntities; }
            // Replacing the collection raises no change notification, so bindings keep the old
            // instance.
            set { _activeEntities = value; }
        }
    }
}
