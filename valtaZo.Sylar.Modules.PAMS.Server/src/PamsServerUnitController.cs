/*
 * Copies device category and model from PAMS master-data devices onto active-site units that have
 * the same name. Start registers the handlers and then updates every current unit. After that, a
 * unit is updated when it is added to the active site's units, and all units are updated on each
 * master-data poll. The collection subscription follows the active site: ActiveSiteChanging moves
 * it from the old site to the new one.
 */
using System.Linq;
using System.Collections.Specialized;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    /// <summary>
    /// Sets additional info about a unit, as supplied by PAMS.
    /// </summary>
    internal class PamsServerUnitController
    {
        private readonly IEventAggregator _eventAggregator;

        public PamsServerUnitController(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        private void RegisterEventHandlers()
        {
            Root.Instance.ActiveSiteChanging += Instance_ActiveSiteChanging;
            // Subscribes to the site that is active at start; later sites are handled by
            // Instance_ActiveSiteChanging.
            Root.Instance.ActiveSite.Units.CollectionChanged += Units_CollectionChanged;
            _eventAggregator.GetEvent<MasterDataPolledEvent>().Subscribe(HandleMasterDataPolled);
        }

        private void UpdateUnit(Unit unit)
        {
            // Several devices can share a name. Sorting by IsEnabled descending puts enabled ones
            // first, so with a disabled and an enabled "Truck7" the enabled one supplies the data.
            Device device = ServerRoot.Instance.MasterData.Devices.Where(d => d.Name == unit.Name).OrderByDescending(d => d.IsEnabled).FirstOrDefault();
            // Units without a matching device keep their current values.
            if (device != null)
            {
                if (device.DeviceType != null)
                {
                    // DeviceCategory stays unchanged when the device has no type, but DeviceModel
                    // is overwritten with whatever Subtype holds.
                    unit.DeviceCategory = device.DeviceType.Type;
                }
                unit.DeviceModel = device.Subtype;
            }
        }

        private void UpdateUnits()
        {
            foreach (Unit unit in Root.Instance.ActiveSite.Units)
            {
                UpdateUnit(unit);
            }
        }

        /// <summary>
        /// Starts the controller. Should be called after the extended PAMS server unit factory has been registered, and after master data has been loaded.
        /// </summary>
        public void Start()
        {
            RegisterEventHandlers();
            UpdateUnits();
        }

        private void Instance_ActiveSiteChanging(object sender, ActiveSiteChangingEventArgs e)
        {
            if (e.OldSite != null)
            {
                // Detaching from the old site stops units added there from being updated.
                e.OldSite.Units.CollectionChanged -= Units_CollectionChanged;
            }
            if (e.NewSite != null)
            {
                e.NewSite.Units.CollectionChanged += Units_CollectionChanged;
            }
        }

        private void Units_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                // Cast throws if the collection ever holds an item that is not a Unit.
                foreach (Unit unit in e.NewItems.Cast<Unit>())
                {
                    UpdateUnit(unit);
                }
            }
        }

        private void HandleMasterDataPolled(MasterDataPolledEventArgs e)
        {
            UpdateUnits();
        }
    }
}
