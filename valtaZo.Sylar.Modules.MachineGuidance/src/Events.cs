/*
 * Declares a Prism event announcing that an entity's ShowOnMap flag changed, with the entity as an
 * untyped payload.
 */
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    public class ShowOnMapChangedEventArgs
    {
        public object Entity { get; set; }
    }

    public class ShowOnMapChangedEvent : CompositePresentationEvent<ShowOnMapChangedEventArgs>
    {
    }

}
