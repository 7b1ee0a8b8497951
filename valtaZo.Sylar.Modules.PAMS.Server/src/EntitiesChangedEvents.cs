/*
 * Generic Prism event payload for entity changes, recording the publisher, an
 * EntitiesChangedAction and the affected items, all fixed in the constructor.
 */
using System.Collections.Generic;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    /// <summary>
    /// Abstract, so each entity type needs a concrete subclass to be published.
    /// </summary>
    public abstract class EntitiesChangedEvent<T> : CompositePresentationEvent<EntitiesChangedEventArgs<T>>
    {
    }

    public class EntitiesChangedEventArgs<T>
    {
        public EntitiesChangedEventArgs(object sender, EntitiesChangedAction action, IList<T> changedItems)
        {
            this.Sender = sender;
            this.Action = action;
            this.ChangedItems = changedItems;
        }

        public object Sender { get; private set; }

        public EntitiesChangedAction Action { get; private set; }

        public IList<T> ChangedItems { get; private set; }
    }
}
