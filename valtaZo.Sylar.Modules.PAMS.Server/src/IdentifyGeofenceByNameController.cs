/*
 * Finds enabled geofences whose name contains the identifier of an identify-entity request,
 * ignoring case, and adds them to the request's results. For identifiers of at most one character
 * the name must match exactly. Relevance favours names that the identifier covers more fully.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace valtaZo.Sylar.Modules.PAMS.Server
{
    internal class IdentifyGeofenceByNameController
    {
        private readonly Microsoft.Practices.Prism.Events.IEventAggregator _eventAggregator;
        private readonly Sylar.Infrastructure.ICoordinateTransformService _coordinateTransformService;

        public IdentifyGeofenceByNameController(Microsoft.Practices.Prism.Events.IEventAggregator eventAggregator, Infrastructure.ICoordinateTransformService coordinateTransformService)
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
            // The true argument keeps a strong reference to the handler, so the subscription lives
            // as long as the aggregator does.
            _eventAggregator.GetEvent<Sylar.Infrastructure.IdentifyEntityEvent>().Subscribe(HandleIdentifyEntityEvent, true);
        }

        private void HandleIdentifyEntityEvent(Infrastructure.IdentifyEntityEventArgs e)
        {
            ICollection<Geofence> entities;
            // A one-character identifier would occur in almost every name, so only an exact
            // case-insensitive match is accepted for it.
            if (e.Identifier.Length > 1)
                entities = ServerRoot.Instance.MasterData.Geofences.Where(ent => ent.IsEnabled).Where(ent => ent.Name.IndexOf(e.Identifier,
                                        StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            else
                entities = ServerRoot.Instance.MasterData.Geofences.Where(ent => ent.IsEnabled).Where(ent => ent.Name.Equals(e.Identifier,
                                        StringComparison.OrdinalIgnoreCase)).ToList();
            foreach (var entity in entities)
            {
                // Relevance is identifier length over name length, divided by the match count:
                // "gate" in "North gate" with two matches gives 4/10/2 = 0.2, while a single exact
                // match scores 1.
                e.IdentifiedEntities.Add(new Infrastructure.IdentifiedEntity
                {
                    Description = $"Geofence {entity.Name}",
                    Entity = entity,
                    Relevance = 1.0 * e.Identifier.Length / entity.Name.Length / entities.Count
                });
            }
        }
    }
}
