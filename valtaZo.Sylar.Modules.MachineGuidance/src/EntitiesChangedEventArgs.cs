/*
 * Carries the sender, the kind of change and the affected items of an entities-changed
 * notification. All three are set once in the constructor and have private setters.
 */
using System;
using System.Collections.Generic;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    public class EntitiesChangedEventArgs
    {
        public EntitiesChangedEventArgs(object sender, EntitiesChangedAction action, IList<Object> changedItems)
        {
            Sender = sender;
            Action = action;
            ChangedItems = changedItems;
        }

        public object Sender { get; private set; }
        public EntitiesChangedAction Action { get; private set; }
        public IList<object> ChangedItems { get; private set; }

    }

}
