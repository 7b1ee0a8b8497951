/*
 * Holds one process-wide list of operator messages, keyed by message id, and merges incoming
 * batches into it. UpdateOperatorMessages drops any message whose text begins with a brace. It
 * updates known messages in place, adds new ones and raises one change event for the whole batch.
 * Removing and clearing raise the same event with their own action. The reference counter is kept
 * here so the poll controller can pass the shared instance to its base class.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.PAMS.Server;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ReferenceCounter = valtaZo.Sylar.Modules.PAMS.Server.ReferenceCounter;

namespace valtaZo.Sylar.Modules.PAMS.Messaging
{
    public class MessagingRoot
    {
        /// <summary>
        /// Private so that the only instance is the one created through Instance.
        /// </summary>
        private MessagingRoot()
        {
            // Keying by Id lets UpdateOperatorMessage find an existing entry with TryGetItem
            // instead of scanning the list.
            this.OperatorMessageHistory = new IndexedObservableCollection<OperatorMessage, long>(l => l.Id);
            this.OperatorMessageHistoryReferenceCounter = new ReferenceCounter();
        }

        /// <summary>
        /// Lazy&lt;T&gt; builds the object on first access to Instance, and its default mode runs
        /// the factory only once even if threads race.
        /// </summary>
        static Lazy<MessagingRoot> _instance = new Lazy<MessagingRoot>(() => new MessagingRoot());

        /// <summary>
        /// Gets the root object.
        /// </summary>
        public static MessagingRoot Instance
        {
            get
            {
                return _instance.Value;
            }
        }

        public IndexedObservableCollection<OperatorMessage, long> OperatorMessageHistory { get; private set; }

        public ReferenceCounter OperatorMessageHistoryReferenceCounter { get; private set; }

        #region OperatorMessages

        /// <summary>
        /// Updates an operator message in the entity collection.
        /// </summary>
        /// <param name="message"></param>
        /// <returns>The updated entity object.</returns>
        public OperatorMessage UpdateOperatorMessage(OperatorMessage message)
        {
            OperatorMessage existingMessage;
            // A known id is merged into the stored object rather than replacing it, so anything
            // already holding that object sees the new values.
            if (this.OperatorMessageHistory.TryGetItem(message.Id, out existingMessage))
            {
                // Keep IsSeen flag as it is set locally (not sent from server).
                var isSeen = existingMessage.IsSeen;
                message.CopyTo(existingMessage);
                existingMessage.IsSeen = isSeen;
                // The caller gets the stored instance, not the one passed in, whenever the id
                // already existed.
                return existingMessage;
            }
            else
            {
                this.OperatorMessageHistory.Add(message);
                return message;
            }
        }

        /// <summary>
        /// Updates operator messages in the entity collection.
        /// </summary>
        /// <param name="messages"></param>
        /// <returns>The updated entity objects.</returns>
        public List<OperatorMessage> UpdateOperatorMessages(IEnumerable<OperatorMessage> messages)
        {
            List<OperatorMessage> changed = new List<OperatorMessage>();

            // Returned entries are the stored instances, so the list mixes updated existing
            // objects and newly added ones.
            foreach (OperatorMessage message in messages)
            {
                // Skip bad content
                if (message.Text.TrimStart().StartsWith("{"))
                {
                    Trace.TraceWarning(string.Format("Skipping message with JSON text. id={0} text={1}", message.Id, message.Text));
                }
                else
                {
                    changed.Add(UpdateOperatorMessage(message));
                }
            }

            // Raised with the Add action even when the batch only updated existing messages or
            // left nothing at all.
            OnOperatorMessagesChanged(EntitiesChangedAction.Update, changed);

            return changed;
        }

        void OnOperatorMessagesChanged(EntitiesChangedAction action, IEnumerable<OperatorMessage> messages)
        {
            // ToList gives handlers a fixed copy, independent of the sequence the caller passed.
            EntitiesChangedEventArgs<OperatorMessage> args = new EntitiesChangedEventArgs<OperatorMessage>(this, action, messages.ToList());
            OperatorMessageEntitiesChanged?.Invoke(this, args);
        }

        void RemoveOperatorMessage(OperatorMessage ent)
        {
            OperatorMessageHistory.Remove(ent);
        }

        public void RemoveOperatorMessages(IEnumerable<OperatorMessage> messages)
        {
            foreach (var ent in messages)
            {
                RemoveOperatorMessage(ent);
            }

            // The same sequence is enumerated again here, after the removals.
            OnOperatorMessagesChanged(EntitiesChangedAction.Remove, messages);
        }

        public IList<OperatorMessage> ClearOperatorMessages()
        {
            var entList = this.OperatorMessageHistory.ToList();
            
            // Raised before Clear, so handlers still see the full collection while the event runs.
            OnOperatorMessagesChanged(EntitiesChangedAction.Clear, entList);

            this.OperatorMessageHistory.Clear();

            // Returns the snapshot taken before clearing, so callers know which messages were
            // dropped.
            return entList;
        }

        public event EntitiesChangedEventHandler<OperatorMessage> OperatorMessageEntitiesChanged;

        #endregion
    }
}
