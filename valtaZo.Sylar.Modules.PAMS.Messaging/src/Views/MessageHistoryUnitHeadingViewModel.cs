/*
 * Keeps Messages as a filtered, sorted copy of MessagingRoot.OperatorMessageHistory for the
 * current device. ViewLoaded subscribes to the history's CollectionChanged, registers this view
 * with the history's reference counter and rebuilds the list. ViewUnloaded undoes the subscription
 * and the registration, so loads and unloads must come in pairs. Every history change and every
 * device change rebuilds Messages from scratch through Reset.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Microsoft.Practices.Prism;
using valtaZo.Sylar.Modules.PAMS.Server;

namespace valtaZo.Sylar.Modules.PAMS.Messaging.Views
{
    /// <summary>
    /// The office messages to and from the heading's device, newest first.
    /// </summary>
    public class MessageHistoryUnitHeadingViewModel : DeviceContextViewModel
    {
        private readonly MessagingRoot _messagingRoot;

        public MessageHistoryUnitHeadingViewModel(ServerRoot serverRoot, MessagingRoot messagingRoot)
            : base(serverRoot)
        {
            _messagingRoot = messagingRoot;
        }

        public ObservableCollection<OperatorMessage> Messages { get; } = new ObservableCollection<OperatorMessage>();

        /// <summary>
        /// The count is computed again on each read and raises no notification of its own, so Reset
        /// and MarkOperatorMessagesAsSeen raise PropertyChanged for it.
        /// </summary>
        public int UnseenMessageCount => Messages.Count(m => !m.IsSeen);

        public override void ViewLoaded(ObservableObject<object> context)
        {
            base.ViewLoaded(context);
            _messagingRoot.OperatorMessageHistory.CollectionChanged += OperatorMessageHistory_CollectionChanged;
            // The poll controller's constructor hands this same counter object to its base class.
            _messagingRoot.OperatorMessageHistoryReferenceCounter.Increment(this);
            Reset();
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
            _messagingRoot.OperatorMessageHistory.CollectionChanged -= OperatorMessageHistory_CollectionChanged;
            _messagingRoot.OperatorMessageHistoryReferenceCounter.Decrement(this);
        }

        protected override void OnDeviceChanged()
        {
            base.OnDeviceChanged();
            Reset();
        }

        public void MarkOperatorMessagesAsSeen()
        {
            foreach (var message in Messages)
            {
                // Messages holds the same objects as the shared history, so they are marked seen
                // for every other holder too.
                message.IsSeen = true;
            }
            RaisePropertyChanged(nameof(UnseenMessageCount));
        }

        private void OperatorMessageHistory_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Reset();
        }

        private void Reset()
        {
            Messages.Clear();
            if (Device != null)
            {
                // Only messages with this device as peer and a null source or destination are
                // kept, so a message with both ends set is left out. OrderByDescending places
                // messages with a null UtcSent last.
                foreach (var message in _messagingRoot.OperatorMessageHistory
                    .Where(m => m.PeerDevice == Device && (m.SourceDevice == null || m.DestinationDevice == null))
                    .OrderByDescending(m => m.UtcSent))
                {
                    Messages.Add(message);
                }
            }
            RaisePropertyChanged(nameof(UnseenMessageCount));
        }
    }
}
