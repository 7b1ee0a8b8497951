/*
 * Matches enabled devices against the identifier of an identify-entity request and adds each match
 * to the request's result list. An identifier longer than one character matches anywhere in the
 * description, ignoring case. A shorter identifier must equal the whole description, ignoring
 * case. Relevance is split evenly over all matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    internal class IdentifyDeviceByDescriptionController
    {
        private readonly Microsoft.Practices.Prism.Events.IEventAggregator _eventAggregator;
        private readonly Sylar.Infrastructure.ICoordinateTransformService _coordinateTransformService;

        public IdentifyDeviceByDescriptionController(Microsoft.Practices.Prism.Events.IEventAggregator eventAggregator, Infrastructure.ICoordinateTransformService coordinateTransformService)
        {
            _eventAggregator = eventAggregator;
            _coordinateTransformService = coordinateTransformService;
        }

        public void Start()
        {
            RegisterEventHandlers();
        }

        private void RegisterEventHandlers()
        {
            // The true argument makes the event keep a strong reference to the handler, so the
            // subscription stays active even if nothing else references this controller.
            _eventAggregator.GetEvent<Sylar.Infrastructure.IdentifyEntityEvent>().Subscribe(HandleIdentifyEntityEvent, true);
        }

        private void HandleIdentifyEntityEvent(Infrastructure.IdentifyEntityEventArgs e)
        {
            ICollection<Device> entities;
            // A single character would occur in most descriptions, so only an exact match counts:
            // "A" finds only a device described as "a" or "A".
            if (e.Identifier.Length > 1)
                entities = ServerRoot.Instance.MasterData.Devices.Where(ent => ent.IsEnabled).Where(g => g.Description.IndexOf(e.Identifier,
                                        StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            else
                entities = ServerRoot.Instance.MasterData.Devices.Where(ent => ent.IsEnabled).Where(g => g.Description.Equals(e.Identifier,
                                        StringComparison.OrdinalIgnoreCase)).ToList();
            foreach (var entity in entities)
            {
                // Each match gets 1/count relevance, so three matches get about 0.333 each and the
                // relevances sum to 1.
                e.IdentifiedEntities.Add(new Sylar.Infrastructure.IdentifiedEntity
                {
                    Description = $"Device {entity.Name} (description={entity.Description})",
                    Entity = entity,
                    Relevance = 1.0 / entities.Count
                });
            }
        }
    }
}
