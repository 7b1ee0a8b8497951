/*
 * Answers identify requests by treating the identifier as a numeric truck load cycle id. Start
 * must be called to subscribe. After that, each IdentifyEntityEvent has its Identifier parsed and
 * looked up in the server's cycle collection, and any match is appended to the event's
 * IdentifiedEntities list.
 */
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager
{
  internal class LoadManagerIdentifyLocationController
  {
    private IEventAggregator _eventAggregator;

    public LoadManagerIdentifyLocationController(IEventAggregator eventAggregator)
    {
      _eventAggregator = eventAggregator;
    }

    private void RegisterEventHandlers()
    {
      // The true argument makes Prism keep a strong reference to the handler, so the subscription
      // stays alive even when nothing else holds this controller.
      _eventAggregator.GetEvent<IdentifyEntityEvent>().Subscribe(HandleIdentifyLocation, true);
    }

    private void HandleIdentifyLocation(IdentifyEntityEventArgs e)
    {
      long parsedId;
      // Non-numeric identifiers, and ids with no matching cycle, leave the event's list unchanged.
      if (long.TryParse(e.Identifier, out parsedId))
      {
        TruckLoadCycle lc;
        ServerRoot.Instance.TruckLoadCycles.TryGetItem(parsedId, out lc);
        if (lc != null)
        {
          e.IdentifiedEntities.Add(new IdentifiedEntity { Description = "PAMS load cycle: " + parsedId, Entity = lc });
        }
      }
    }

    public void Start()
    {
      RegisterEventHandlers();
    }
  }
}
