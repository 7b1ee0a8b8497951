/*
 * Answers IdentifyEntityEvent requests by reading the identifier as a numeric id and looking it up
 * among server events, master-data devices and geofences. Start subscribes the handler, and each
 * lookup appends a match to the event args' IdentifiedEntities with relevance 1. One id can
 * therefore yield up to three entries, one per kind, and an id matching nothing adds nothing.
 */
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;
using System.Linq;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    /// <summary>
    /// Lets users identify events and devices.
    /// </summary>
    class PamsServerIdentifyEntityController
    {
        private IEventAggregator _eventAggregator;

        public PamsServerIdentifyEntityController(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public void Start()
        {
            RegisterEventHandlers();
        }

        private void RegisterEventHandlers()
        {
            // The true argument is Prism's keepSubscriberReferenceAlive, so the aggregator holds a
            // strong reference to this handler and the controller stays subscribed.
            _eventAggregator.GetEvent<IdentifyEntityEvent>().Subscribe(HandleIdentifyLocation, true);
        }

        private void HandleIdentifyLocation(IdentifyEntityEventArgs e)
        {
            long id;
            // An identifier such as "abc" fails to parse and is ignored; "42" is looked up in all
            // three collections.
            if (long.TryParse(e.Identifier, out id))
            {
                IdentifyEventById(e, id);
                IdentifyDeviceById(e, id);
                IdentifyGeofenceById(e, id);
            }
        }

        private static void IdentifyEventById(IdentifyEntityEventArgs e, long id)
        {
            // SingleOrDefault throws if two events share the id, and that exception leaves the
            // handler before the device and geofence lookups run.
            Event foundEvent = ServerRoot.Instance.Events.SingleOrDefault(l => l.Id == id);
            if (foundEvent != null)
            {
                // Reads foundEvent.Device.Name, so the event's device must be set for the
                // description to be built.
                e.IdentifiedEntities.Add(new IdentifiedEntity() {Description = $"PAMS event (id={id}, device={foundEvent.Device.Name})", Entity = foundEvent, Relevance = 1});
            }
        }

        private static void IdentifyDeviceById(IdentifyEntityEventArgs e, long id)
        {
            Device foundDevice = ServerRoot.Instance.MasterData.Devices.SingleOrDefault(ent => ent.Id == id);
            if (foundDevice != null)
            {
                e.IdentifiedEntities.Add(new IdentifiedEntity() {Description = $"Device {foundDevice.Name} (id={foundDevice.Id})", Entity = foundDevice, Relevance = 1});
            }
        }

        private static void IdentifyGeofenceById(IdentifyEntityEventArgs e, long id)
        {
            Geofence foundGeofence = ServerRoot.Instance.MasterData.Geofences.SingleOrDefault(g => g.Id == id);
            if (foundGeofence != null)
            {
                e.IdentifiedEntities.Add(new IdentifiedEntity() {Description = $"Geofence {foundGeofence.Name} (id={foundGeofence.Id})", Entity = foundGeofence, Relevance = 1});
            }
        }
    }
}
